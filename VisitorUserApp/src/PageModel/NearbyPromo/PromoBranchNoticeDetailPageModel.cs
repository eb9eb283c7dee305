/*
 * Backs a detail page for one nearby promo notice. Init receives a NoticeViewModel, stores it in
 * Notice and, when the notice has contacts, fills the page's _contactLayout with one tappable icon
 * per contact. Each icon's tap recognizer is wired to one of the ICommand properties created in
 * the constructor. Those commands pass the contact's Url to a launcher method that opens a
 * browser, dialer, mail client or map through Xamarin.Essentials. ShareAsync builds share text and
 * an anchor rectangle from the page and hands them to a platform IShareService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Page.NearbyPromo;
using VisitorUserApp.ViewModel.Notice;
using VisitorUserApp.ViewModel.Shared;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.NearbyPromo
{
    public class PromoBranchNoticeDetailPageModel : BasePageModel
    {
        private NoticeViewModel _noticeViewModel;
        private ICommand _shareCommand;
        private ICommand _tapWebsiteCommand;
        private ICommand _tapWhatsAppCommand;
        private ICommand _tapEmailCommand;
        private ICommand _openInExternalAppCommand;
        private ICommand _navigationCommand;

        /// <summary>
        /// This setter and the command setters below skip RaisePropertyChanged when the same
        /// instance is assigned again, so bindings are only notified of real changes.
        /// </summary>
        public NoticeViewModel Notice
        {
            get => _noticeViewModel;
            set
            {
                if (Equals(_noticeViewModel, value))
                {
                    return;
                }
                _noticeViewModel = value;
                RaisePropertyChanged(nameof(Notice));
            }
        }

        public ICommand ShareCommand
        {
            get => _shareCommand;
            set
            {
                if (Equals(_shareCommand, value))
                {
                    return;
                }
                _shareCommand = value;
                RaisePropertyChanged(nameof(ShareCommand));
            }
        }

        public ICommand TapWebsiteCommand
        {
            get => _tapWebsiteCommand;
            set
            {
                if (Equals(_tapWebsiteCommand, value))
                {
                    return;
                }
                _tapWebsiteCommand = value;
                RaisePropertyChanged(nameof(TapWebsiteCommand));
            }
        }

        /// <summary>
        /// The value is kept in _tapWhatsAppCommand. Recognizers for Phone contacts read this
        /// property.
        /// </summary>
        public ICommand TapPhoneCommand
        {
            get => _tapWhatsAppCommand;
            set
            {
                if (Equals(_tapWhatsAppCommand, value))
                {
                    return;
                }
                _tapWhatsAppCommand = value;
                RaisePropertyChanged(nameof(TapPhoneCommand));
            }
        }

        public ICommand TapEmailCommand
        {
            get => _tapEmailCommand;
            set
            {
                if (Equals(_tapEmailCommand, value))
                {
                    return;
                }
                _tapEmailCommand = value;
                RaisePropertyChanged(nameof(TapEmailCommand));
            }
        }

        public ICommand OpenExternalAppCommand
        {
            get => _openInExternalAppCommand;
            set
            {
                if (Equals(_openInExternalAppCommand, value))
                {
                    return;
                }
                _openInExternalAppCommand = value;
                RaisePropertyChanged(nameof(OpenExternalAppCommand));
            }
        }

        public ICommand NavigationCommand
        {
            get => _navigationCommand;
            set
            {
                if (Equals(_navigationCommand, value))
                {
                    return;
                }
                _navigationCommand = value;
                RaisePropertyChanged(nameof(NavigationCommand));
            }
        }
        public PromoBranchNoticeDetailPageModel() : base()
        {
            // Double taps are handled inside ShareAsync by its PressEnabled guard, not by the
            // command.
            ShareCommand = new Command(async () => await ShareAsync());
            // For the phone, email and external-app commands, ToString on a null CommandParameter
            // throws inside the lambda, before the wrapped method's try block is reached.
            TapWebsiteCommand = new Command<object>(async (uri) => await TapWebsiteAsync(uri?.ToString()));
            TapPhoneCommand = new Command<object>(async (hp) => await TapPhoneAsync(hp.ToString()));
            TapEmailCommand = new Command<object>(async (email) => await TapEmailAsync(email.ToString()));
            OpenExternalAppCommand = new Command<object>(async (uri) => await OpenExternalApp(uri.ToString()));
            // As with the website command, a null parameter is passed on here, so NavigationAsync's
            // try block absorbs the resulting exception instead of the lambda.
            NavigationCommand = new Command<object>(async (latlng) => await NavigationAsync(latlng?.ToString()));
        }

        /// <summary>
        /// Opens the link with the system-preferred browser mode. A null or non-absolute string
        /// makes the Uri constructor throw, and the empty catch drops that exception, so the tap
        /// then does nothing.
        /// </summary>
        private async Task OpenExternalApp(string uri)
        {
            try
            {
                await Browser.OpenAsync(new System.Uri(uri), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Expects a "latitude,longitude" string and opens the platform map at that point. Input
        /// that does not fit the shape is ignored quietly, either by falling through the checks or
        /// through the catch.
        /// </summary>
        private async Task NavigationAsync(string latlng)
        {
            try
            {
                // Spaces are removed before splitting, so "1.29, 103.85" becomes "1.29,103.85" and
                // yields the parts "1.29" and "103.85".
                latlng = latlng.Replace(" ", "");
                if (latlng.Contains(","))
                {
                    var latlngs = latlng.Split(',');
                    // Input with more than one comma, such as "1,2,3", gives three parts and no
                    // map is opened.
                    if (latlngs.Length == 2)
                    {
                        var latstr = latlngs[0];
                        var lngstr = latlngs[1];
                        // A trailing or leading comma, as in "1.29,", leaves one part empty, and
                        // that case is skipped here.
                        if (!string.IsNullOrEmpty(latstr) && !string.IsNullOrEmpty(lngstr))
                        {
                            // Invariant culture makes "." the decimal separator whatever the
                            // device locale is. A non-numeric part throws FormatException, which
                            // the catch swallows.
                            var lat = double.Parse(latstr, System.Globalization.CultureInfo.InvariantCulture);
                            var lng = double.Parse(lngstr, System.Globalization.CultureInfo.InvariantCulture);
                            var location = new Xamarin.Essentials.Location(lat, lng);
                            var options = new MapLaunchOptions
                            {
                                NavigationMode = NavigationMode.Default,
                                Name = ""
                            };
                            await Map.OpenAsync(location, options);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        private async Task TapEmailAsync(string email)
        {
            try
            {
                // The address is appended to the mailto: scheme unescaped. A string the Uri
                // constructor rejects ends in the empty catch.
                await Launcher.OpenAsync(new Uri("mailto:" + email));
            }
            catch (Exception ex)
            {

            }
        }

        private async Task TapWebsiteAsync(string uri)
        {
            try
            {
                await Browser.OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {

            }
        }

        private async Task TapPhoneAsync(string hp)
        {
            try
            {
                // Uses the string overload, so no Uri is built here. A failure to launch the
                // dialer is absorbed by the catch.
                await Launcher.OpenAsync("tel:" + hp);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Arguments that are not a NoticeViewModel leave Notice unchanged and add no contacts.
        /// </summary>
        public override void Init(object noticeModel)
        {
            if (noticeModel != null && noticeModel is NoticeViewModel model)
            {
                Notice = model;
                // When Contacts is null, the lifted comparison is false, so BuildContactLayout is
                // skipped along with empty lists.
                if (Notice.Contacts?.Count > 0) BuildContactLayout(Notice.Contacts);
            }
        }

        private void BuildContactLayout(List<ContactViewModel> contacts)
        {
            // Contacts are only added when the current page is a PromoBranchNoticeDetailPage. For
            // any other page the loop does not run.
            if ((base.CurrentPage is PromoBranchNoticeDetailPage page))
            foreach (ContactViewModel contact in contacts)
            {
                // Children are appended to whatever _contactLayout already holds, in the order of
                // the contacts list.
                page._contactLayout.Children.Add(BuildSingleContactLayout(contact));
            }
        }
        private ContentView BuildSingleContactLayout(ContactViewModel contact)
        {
            ContentView contentView = new ContentView();
            // Gives each icon 15 units of horizontal and 10 units of vertical padding, which also
            // enlarges the tap area beyond the 35x35 image.
            contentView.Padding = new Thickness(15, 10, 15, 10);
            Image image = new Image
            {
                WidthRequest = 35,
                HeightRequest = 35
            };
            image.Source = Utils.GetContactIconUrl(contact.ContactType);

            // Chooses the command from the contact type. WhatsApp, Wechat, Instagram, Twitter,
            // YouTube and Facebook all open their Url through OpenExternalApp, and Map goes to
            // NavigationCommand. Any other type gets no recognizer and shows only the icon. The
            // recognizer copies the command property value as it is at this moment.
            if (contact.ContactType == ContactType.Phone)
            {
                contentView.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = TapPhoneCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Website)
            {
                contentView.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = TapWebsiteCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.WhatsApp)
            {
                contentView.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Wechat)
            {
                contentView.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Email)
            {
                contentView.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = TapEmailCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Instagram)
            {
                contentView.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Twitter)
            {
                contentView.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.YouTube)
            {
                contentView.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Facebook)
            {
                contentView.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Map)
            {
                contentView.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = NavigationCommand,
                    CommandParameter = contact.Url
                });
            }

            contentView.Content = image;
            return contentView;
        }

        private async Task ShareAsync()
        {
            // Returns at once while a share is already in progress, so repeated taps do not start
            // a second share.
            if (!PressEnabled)
            {
                return;
            }
            PressEnabled = false;
            // Storage permissions are checked only on Android. If either one is refused, the
            // button is re-enabled and nothing is shared.
            if (Xamarin.Forms.Device.RuntimePlatform == "Android")
            {
                if (!await Utils.IsReadStoragePermissionGranted())
                {
                    PressEnabled = true;
                    return;
                }
                if (!await Utils.IsWriteStoragePermissionGranted())
                {
                    PressEnabled = true;
                    return;
                }
            }
            // The link is built from the notice's CompanyProfileId and is later appended to the
            // share text.
            string appLink = Utils.GetNearbyNoticeAppLink(Notice.CompanyProfileId.ToString());
            //User Tap Share Button
            Device.BeginInvokeOnMainThread(() =>
            {
                Image shareImage = new Image { Source = Notice.ImageUrl, Aspect = Aspect.AspectFit };
                // The bounds of _cvShare are truncated to whole numbers for
                // System.Drawing.Rectangle, for example an X of 12.7 becomes 12. Notice that this
                // cast assumes the current page is a PromoBranchNoticeDetailPage.
                Rectangle rect = ((PromoBranchNoticeDetailPage)CurrentPage)._cvShare.Bounds;
                System.Drawing.Rectangle r = new System.Drawing.Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width,
                    (int)rect.Height);
                // The message body has HTML stripped, and the app link is then concatenated
                // directly after it with no separator.
                DependencyService.Get<Abstractions.IShareService>()
                    .Share(Notice.Title, Utils.StripHTML(Notice.FullMessage) + appLink, shareImage.Source, r);
            });
            // This runs as soon as the share has been queued on the main thread, not when the
            // share sheet closes, so the button is usable again immediately.
            PressEnabled = true;
        }

        protected override async void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            // Pops any popups still open when the page disappears, so none of them remain over the
            // next page.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                await PopupNavigation.Instance.PopAllAsync();
            }
        }
    }
}

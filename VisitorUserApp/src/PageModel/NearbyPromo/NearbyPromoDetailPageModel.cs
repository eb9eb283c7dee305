/*
 * Drives the detail screen for one nearby promotion notice. Init takes a NoticeViewModel, keeps it
 * in SelectedNotice, and adds one tappable icon per contact to the page's _contactLayout. Each
 * icon's tap gesture points at one of the commands built in the constructor. Those commands hand
 * the work to platform services: the browser, the launcher for mailto and tel links, the map app,
 * a share service, or a push to PromoBranchPageModel. ViewMore, Share and GoNow read
 * SelectedNotice, so they rely on Init having stored a notice first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Page.NearbyPromo;
using VisitorUserApp.ViewModel.Notice;
using VisitorUserApp.ViewModel.Shared;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.NearbyPromo
{
    public class NearbyPromoDetailPageModel : BasePageModel
    {
        #region Properties

        /// <summary>
        /// Backing field for the notice on screen. In this class it is only assigned in Init.
        /// </summary>
        NoticeViewModel selectedNotice;
        public NoticeViewModel SelectedNotice
        {
            get => selectedNotice;
            set
            {
                // Every setter in this region returns early on an equal value, so PropertyChanged
                // is only raised when the value really changes.
                if (object.Equals(selectedNotice, value))
                    return;

                selectedNotice = value;
                RaisePropertyChanged();
            }
        }

        ICommand viewMoreCommand;
        public ICommand ViewMoreCommand
        {
            get => viewMoreCommand;
            set
            {
                if (object.Equals(viewMoreCommand, value))
                    return;

                viewMoreCommand = value;
                RaisePropertyChanged();
            }
        }

        ICommand goNowCommand;
        public ICommand GoNowCommand
        {
            get => goNowCommand;
            set
            {
                if (object.Equals(goNowCommand, value))
                    return;

                goNowCommand = value;
                RaisePropertyChanged();
            }
        }

        ICommand shareCommand;
        public ICommand ShareCommand
        {
            get => shareCommand;
            set
            {
                if (object.Equals(shareCommand, value))
                    return;

                shareCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts as true, so whatever binds to it sees the element as visible until something sets
        /// it false.
        /// </summary>
        bool viewMoreVisibility = true;
        public bool ViewMoreVisibility
        {
            get => viewMoreVisibility;
            set
            {
                if (viewMoreVisibility == value)
                    return;

                viewMoreVisibility = value;
                RaisePropertyChanged();
            }
        }

        ICommand tapWebsiteCommand;
        public ICommand TapWebsiteCommand
        {
            get => tapWebsiteCommand;
            set
            {
                if (object.Equals(tapWebsiteCommand, value))
                    return;

                tapWebsiteCommand = value;
                RaisePropertyChanged();
            }
        }

        ICommand tapPhoneCommand;
        public ICommand TapPhoneCommand
        {
            get => tapPhoneCommand;
            set
            {
                if (object.Equals(tapPhoneCommand, value))
                    return;

                tapPhoneCommand = value;
                RaisePropertyChanged();
            }
        }

        ICommand tapEmailCommand;
        public ICommand TapEmailCommand
        {
            get => tapEmailCommand;
            set
            {
                if (object.Equals(tapEmailCommand, value))
                    return;

                tapEmailCommand = value;
                RaisePropertyChanged();
            }
        }

        ICommand openExternalAppCommand;
        public ICommand OpenExternalAppCommand
        {
            get => openExternalAppCommand;
            set
            {
                if (object.Equals(openExternalAppCommand, value))
                    return;

                openExternalAppCommand = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        public NearbyPromoDetailPageModel()
        {
            // The commands are created once per instance. Each Command wraps an async lambda, so
            // Execute returns before the awaited task has finished.
            ViewMoreCommand = new Command(async () => await ViewMoreAsync());
            GoNowCommand = new Command(async () => await GoNowAsync());
            ShareCommand = new Command(async () => await ShareAsync());
            // For the parameter-taking commands, CommandParameter is contact.Url from
            // BuildSingleContactLayout, and it is turned into a string with ToString before it is
            // used.
            TapWebsiteCommand = new Command<object>(async (uri) => await TapWebsiteAsync(uri.ToString()));
            TapPhoneCommand = new Command<object>(async (hp) => await TapPhoneAsync(hp.ToString()));
            TapEmailCommand = new Command<object>(async (email) => await TapEmailAsync(email.ToString()));
            OpenExternalAppCommand = new Command<object>(async (uri) => await OpenExternalApp(uri.ToString()));
        }

        /// <summary>
        /// Handles WhatsApp, Wechat, Instagram, Twitter and YouTube contacts. Any exception,
        /// including a malformed string rejected by the Uri constructor, is swallowed, so the tap
        /// simply does nothing.
        /// </summary>
        async Task OpenExternalApp(string uri)
        {
            try
            {
                await Browser.OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
                // uri not supported, do nothing
            }
        }

        async Task TapEmailAsync(string email)
        {
            try
            {
                var uri = new Uri($"mailto:{email}");
                await Launcher.OpenAsync(uri);
            }
            catch (Exception)
            {
                // uri not supported, do nothing
            }
        }

        async Task TapWebsiteAsync(string uri)
        {
            try
            {
                // Same browser launch as OpenExternalApp, but reached only from Website contacts.
                await Browser.OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
                // uri not supported, do nothing
            }
        }

        async Task TapPhoneAsync(string hp)
        {
            try
            {
                // Uses the string overload with a tel: scheme, for example "12345" becomes
                // "tel:12345", so the dialer opens with that number.
                await Launcher.OpenAsync($"tel:{hp}");
            }
            catch (Exception)
            {
                // uri not supported, do nothing
            }
        }

        async Task ViewMoreAsync()
        {
            // PressEnabled drops repeated taps while a previous navigation is still in progress.
            // It is re-enabled only after the push completes.
            if(!PressEnabled)
                return;

            PressEnabled = false;
            // The same notice is passed on as init data to the branch page model.
            await CoreMethods.PushPageModel<PromoBranchPageModel>(SelectedNotice);
            PressEnabled = true;
        }

        async Task ShareAsync()
        {
            if (!PressEnabled)
                return;

            PressEnabled = false;
            // On Android, both read and write storage permissions must be granted, checked in that
            // order. A refusal re-enables pressing and returns without sharing.
            if(Device.RuntimePlatform == Device.Android)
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

            // The link is built from the company profile id and appended to the shared text.
            var appLink = Utils.GetNearbyNoticeAppLink(SelectedNotice.CompanyProfileId.ToString());

            // Creating the Image and reading the view's Bounds are UI operations, so they are
            // queued to the main thread. Because the work is only queued, PressEnabled may be
            // reset before the share call has run.
            Device.BeginInvokeOnMainThread(() =>
            {
                // The Image is never shown; it exists only so its Source can be handed to the
                // share service.
                var thumbnail = new Xamarin.Forms.Image { Source = SelectedNotice.ImageUrl, Aspect = Aspect.AspectFit };

                // The bounds of the page's _cvShare element are truncated to integers, for example
                // an X of 12.7 becomes 12, and passed to the share service with the title, text
                // and image.
                var b = (CurrentPage as NearbyPromoDetailPage)._cvShare.Bounds;
                var d = new System.Drawing.Rectangle((int)b.X, (int)b.Y, (int)b.Width, (int)b.Height);

                // The text is FullMessage with HTML stripped, followed directly by appLink with no
                // separator between them.
                DependencyService.Get<IShareService>().Share(SelectedNotice.Title, $"{Utils.StripHTML(SelectedNotice.FullMessage)}{appLink}", thumbnail.Source, d);
            });

            PressEnabled = true;
        }

        async Task GoNowAsync()
        {
            try
            {
                // Opens the map app at the branch coordinates, labelled with the company's display
                // name. Any failure to launch is swallowed.
                var destination = new Location(SelectedNotice.BranchLatitude, SelectedNotice.BranchLongitude);
                var options = new MapLaunchOptions { NavigationMode = NavigationMode.Default, Name = SelectedNotice.CompanyNameDisplay };
                await Map.OpenAsync(destination, options);
            }
            catch (Exception)
            {
                // No map application available to open or placemark can not be located
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Init data of any other type leaves SelectedNotice unset and builds no contacts.
            if(initData != null && initData is NoticeViewModel)
            {
                SelectedNotice = initData as NoticeViewModel;
                // With the null-conditional operator, a null Contacts list compares as false, so
                // no layout is built; an empty list is skipped the same way.
                if(SelectedNotice.Contacts?.Count > 0)
                {
                    BuildContactLayout(SelectedNotice.Contacts);
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
        }

        void BuildContactLayout(List<ContactViewModel> contacts)
        {
            // Returns without adding anything if CurrentPage is not a NearbyPromoDetailPage.
            // Contacts are appended in list order.
            if (!(CurrentPage is NearbyPromoDetailPage view))
                return;

            foreach (var x in contacts)
            {
                view._contactLayout.Children.Add(BuildSingleContactLayout(x));
            }
        }

        /// <summary>
        /// Wraps a 35 by 35 icon in padded content. The tap action depends on ContactType, and a
        /// type not handled below gets the icon with no tap recognizer.
        /// </summary>
        ContentView BuildSingleContactLayout(ContactViewModel contact)
        {
            var ic = new ContentView();
            ic.Padding = new Thickness(15, 10, 15, 10);

            var iq = new Xamarin.Forms.Image();
            iq.WidthRequest = 35;
            iq.HeightRequest = 35;
            iq.Source = Utils.GetContactIconUrl(contact.ContactType);

            // Phone maps to the dialer and Website to the browser. Email maps to mailto. WhatsApp,
            // Wechat, Instagram, Twitter and YouTube all use OpenExternalAppCommand. Each passes
            // contact.Url as the parameter.
            if(contact.ContactType == ContactType.Phone)
            {
                ic.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = TapPhoneCommand,
                    CommandParameter = contact.Url
                });
            }
            else if(contact.ContactType == ContactType.Website)
            {
                ic.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = TapWebsiteCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.WhatsApp)
            {
                ic.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Wechat)
            {
                ic.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Email)
            {
                ic.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = TapEmailCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Instagram)
            {
                ic.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Twitter)
            {
                ic.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.YouTube)
            {
                ic.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }

            ic.Content = iq;

            return ic;
        }

        /// <summary>
        /// An async void override, so the popups are closed after the base call without the caller
        /// waiting. Every popup still open is popped with animation, so none stays on screen after
        /// this page leaves.
        /// </summary>
        protected override async void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);

            if (PopupNavigation.Instance.PopupStack.Any())
                await PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}

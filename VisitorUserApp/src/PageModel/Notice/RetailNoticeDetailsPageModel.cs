/*
 * Backs a notice details page: it takes a notice, shows its contact icons and routes each tap to
 * the dialer, mail, browser or maps. It also opens the notice's linked product, opens the
 * membership sign-up flow and shares the notice. Init must run first: it sets Notice, which the
 * share, product and analytics code all read. The command objects are built in the constructor,
 * before Init, so the contact tap gestures capture working commands. A stopwatch runs while the
 * page is showing, and its elapsed time is sent to the analytics service when the page disappears.
 */
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.DTO.Membership;
using VisitorUserApp.Page.Notice;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.PageModel.Membership;
using VisitorUserApp.PageModel.Menu;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.ViewModel.Membership;
using VisitorUserApp.ViewModel.Menu;
using VisitorUserApp.ViewModel.Notice;
using VisitorUserApp.ViewModel.Shared;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Notice
{
    public class RetailNoticeDetailsPageModel : BasePageModel
    {
        #region Fields

        /// <summary>
        /// The four injected services are kept for the page model's lifetime: analytics for view
        /// time, company for the branch list, membership for sign-up, and the token store for the
        /// user, branch and cart data.
        /// </summary>
        private readonly IAnalyticService _analyticService;
        private readonly ICompanyService _companyService;
        private readonly IMembershipService _membershipService;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        /// <summary>
        /// Started in ViewIsAppearing and stopped in ViewIsDisappearing. It is never reset, so
        /// elapsed time adds up across every appearance of this page model.
        /// </summary>
        private System.Diagnostics.Stopwatch _watch = new System.Diagnostics.Stopwatch();
        private NoticeViewModel notice;

        private ICommand shareCommand;
        private ICommand tapWebsiteCommand;
        private ICommand tapPhoneCommand;
        private ICommand tapEmailCommand;
        private ICommand openAppCommand;
        private ICommand navigationCommand;
        private ICommand showProductCommand;
        private ICommand signUpCommand;
        private bool isPressed = false;
        private bool isProductButtonShow;
        private bool linkedMembership;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Set only by Init from the navigation parameter. The share, product and analytics code
        /// read it later without a null check.
        /// </summary>
        public NoticeViewModel Notice
        {
            get => notice;
            set
            {
                if (Equals(notice, value))
                    return;
                notice = value;
                RaisePropertyChanged(nameof(Notice));
            }
        }

        /// <summary>
        /// Every command and flag property below follows the same pattern: setting an equal value
        /// returns early, so bindings get a change notice only on a real change.
        /// </summary>
        public ICommand ShareCommand
        {
            get => shareCommand;
            set
            {
                if (Equals(shareCommand, value))
                    return;
                shareCommand = value;
                RaisePropertyChanged(nameof(ShareCommand));
            }
        }

        public ICommand TapWebsiteCommand
        {
            get => tapWebsiteCommand;
            set
            {
                if (Equals(tapWebsiteCommand, value))
                    return;
                tapWebsiteCommand = value;
                RaisePropertyChanged(nameof(TapWebsiteCommand));
            }
        }

        public ICommand TapPhoneCommand
        {
            get => tapPhoneCommand;
            set
            {
                if (Equals(tapPhoneCommand, value))
                    return;
                tapPhoneCommand = value;
                RaisePropertyChanged(nameof(TapPhoneCommand));
            }
        }

        public ICommand TapEmailCommand
        {
            get => tapEmailCommand;
            set
            {
                if (Equals(tapEmailCommand, value))
                    return;
                tapEmailCommand = value;
                RaisePropertyChanged(nameof(TapEmailCommand));
            }
        }
        public ICommand OpenExternalAppCommand
        {
            get => openAppCommand;
            set
            {
                if (Equals(openAppCommand, value))
                    return;
                openAppCommand = value;
                RaisePropertyChanged(nameof(OpenExternalAppCommand));
            }
        }

        public ICommand NavigationCommand
        {
            get => navigationCommand;
            set
            {
                if (Equals(navigationCommand, value))
                    return;
                navigationCommand = value;
                RaisePropertyChanged(nameof(NavigationCommand));
            }
        }

        public ICommand ShowProductCommand
        {
            get => showProductCommand;
            set
            {
                if (Equals(showProductCommand, value))
                    return;
                showProductCommand = value;
                RaisePropertyChanged(nameof(ShowProductCommand));
            }
        }

        public ICommand SignUpMemberCommand
        {
            get => signUpCommand;
            set
            {
                if (Equals(signUpCommand, value))
                    return;
                signUpCommand = value;
                RaisePropertyChanged(nameof(SignUpMemberCommand));
            }
        }

        /// <summary>
        /// ShareAsync returns at once while this is true.
        /// </summary>
        public bool IsPressed
		{
            get => isPressed;
            set
            {
                if (isPressed == value)
                    return;
                isPressed = value;
                RaisePropertyChanged(nameof(IsPressed));
            }
        }

        /// <summary>
        /// Bound to the product button. Init sets it true only when the notice carries a product,
        /// which is what lets ShowProductAsync read Notice.Product without checking it.
        /// </summary>
        public bool IsProductButtonShow
        {
            get => isProductButtonShow;
            set
            {
                if (isProductButtonShow == value)
                    return;
                isProductButtonShow = value;
                RaisePropertyChanged(nameof(IsProductButtonShow));
            }
        }

        public bool LinkedMembership
		{
            get => linkedMembership;
            set
			{
                if (linkedMembership == value)
                    return;
                linkedMembership = value;
                RaisePropertyChanged(nameof(LinkedMembership));
			}
		}

        #endregion Properties

        #region Constructors

        /// <summary>
        /// The parameterised commands call ToString on their parameter, so the bound
        /// CommandParameter values (contact URLs) arrive as strings. NavigationCommand uses ?. and
        /// so passes null through as null.
        /// </summary>
        public RetailNoticeDetailsPageModel(IAnalyticService analyticService, ICompanyService companyService, ISecurityTokenDataStore securityTokenDataStore, IMembershipService membershipService)
        {
            _membershipService = membershipService;
            _analyticService = analyticService;
            _companyService = companyService;
            _securityTokenDataStore = securityTokenDataStore;

            ShareCommand = new Command(async () => await ShareAsync());
            TapWebsiteCommand = new Command(async (uri) => await TapWebsiteAsync(uri.ToString()));
            TapPhoneCommand = new Command(async (hp) => await TapPhoneAsync(hp.ToString()));
            TapEmailCommand = new Command(async (email) => await TapEmailAsync(email.ToString()));
            ShowProductCommand = new Command(async () => await ShowProductAsync());
            SignUpMemberCommand = new Command(async () => await SignUpMemberAsync());
            OpenExternalAppCommand = new Command(async (uri) => await OpenExternalApp(uri.ToString()));
            NavigationCommand = new Command(async (latlng) => await NavigationAsync(latlng?.ToString()));
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// PressEnabled, from the base page model, blocks a second tap until this flow ends. With
        /// an account, the membership details page opens only when a plan can also be loaded.
        /// Without an account, the benefits page opens with the plan. If no plan is returned,
        /// nothing is pushed in either case and the guard is simply released.
        /// </summary>
        private async Task SignUpMemberAsync()
        {
            if (!PressEnabled)
                return;
            PressEnabled = false;
            // check exists membership account or not
            var membershipAccountDTO = await _membershipService.GetMembershipAccount();
            var membershipDTO = await GetMemberDetails();
            if (membershipAccountDTO != null)
            {
                // Only the dates and voucher balance come from the account. The plan details are
                // attached below before the details page is pushed.
                var membershipAccount = new MembershipAccountViewModel()
                {
                    JoinDate = membershipAccountDTO.StartDate,
                    ExpiringDate = membershipAccountDTO.EndDate,
                    VoucherBalance = membershipAccountDTO.VoucherBalance
                };
                if (membershipDTO != null)
                {
                    membershipAccount.Membership = membershipDTO;
                    await CoreMethods.PushPageModelWithNewNavigation<MembershipDetailsPageModel>(membershipAccount);
                }
            }
            else
            {
                if (membershipDTO != null)
                    await CoreMethods.PushPageModelWithNewNavigation<VIPBenefitsPageModel>(membershipDTO);
            }

            PressEnabled = true;
        }

        /// <summary>
        /// Maps the app's membership plan into a view model, or returns null when the service has
        /// none. Both prices become strings. OriginalPrice is filled only when it is above the
        /// selling price: original 120 and selling 100 gives "120", while 100 and 100 leaves it
        /// unset, so no struck-out price shows.
        /// </summary>
        private async Task<MembershipViewModel> GetMemberDetails()
        {
            var membershipDTO = await _membershipService.GetAppMembership();
            if (membershipDTO != null)
            {
                var membershipViewModel = new MembershipViewModel();
                membershipViewModel.MemberBenefits.Clear();
                membershipViewModel.Id = membershipDTO.Id;
                membershipViewModel.Name = membershipDTO.Name;
                membershipViewModel.Quantity = membershipDTO.FreebieQuantity;
                membershipViewModel.DurationInMonth = membershipDTO.DurationInMonth;
                membershipViewModel.SellingPrice = membershipDTO.SellingPrice.ToString();
                if (membershipDTO.OriginalPrice > membershipDTO.SellingPrice)
                    membershipViewModel.OriginalPrice = membershipDTO.OriginalPrice.ToString();
                membershipViewModel.HighlightMessage = membershipDTO.HighlightMessage;

                // Each benefit becomes one row, with the title as its text and the icon URL as its
                // image.
                foreach (var benefit in membershipDTO.Benefits)
                {
                    var benefitsViewModel = new BenefitsViewModel()
                    {
                        Description = benefit.Title,
                        IconImage = benefit.IconUrl
                    };
                    membershipViewModel.MemberBenefits.Add(benefitsViewModel);
                }

                return membershipViewModel;
            }
            return null;
        }

        /// <summary>
        /// An empty user sub marks a guest. A guest gets a login prompt and nothing else, and the
        /// press guard is left untouched. Signed-in users get the product mapped into a
        /// ProductViewModel and are sent to a page chosen by product type.
        /// </summary>
        private async Task ShowProductAsync()
        {
            if (string.IsNullOrEmpty(await _securityTokenDataStore.GetUserSubAsync()))
            {
                bool confirmed = await Application.Current.MainPage.DisplayAlert(AppResources.LoginRequired,
                    AppResources.LoginToCont,
                    AppResources.OK,
                    AppResources.NotNow);

                if (confirmed)
                {
                    // Only the OK answer leaves the guest flow for login. "Not now" just closes
                    // the alert.
                    Utils.GoLoginFromGuest();
                }
                return;
            }
            else
            {
                if (!PressEnabled)
                    return;
                PressEnabled = false;
                // Safe to read only because the product button is shown just when Init found a
                // product.
                var product = Notice.Product;
                // switch to product's branch first..
                await SwitchBranchAsync(product.CompanyBranchId);
                var productViewModel = new ProductViewModel();

                productViewModel.Id = product.Id;
                productViewModel.Name = product.Name;
                productViewModel.FullDescription = product.FullDesc;
                // Image paths from the notice are relative and get the photo domain prefixed. The
                // first path is the main image and every path goes into the gallery list. If the
                // list is empty, FirstOrDefault gives null, and the concatenation yields the
                // domain alone.
                productViewModel.ImageUrl = Utils.GetPhotoDomain() + product.ImageUrls.FirstOrDefault();
                foreach(string s in product.ImageUrls)
                {
                    productViewModel.ImageUrlList.Add(Utils.GetPhotoDomain() + s);
                }
                productViewModel.SellingPrice = product.SellingPrice;
                productViewModel.DisplayPrice = product.SellingPrice;
                // A price whose money value is "0.00" shows blank. The check further down then
                // hides both the original-price and promotion-price labels, so a free item shows
                // no price at all.
                if (Utils.GetMoneyValueOnly(product.SellingPrice) == "0.00")
                {
                    productViewModel.DisplayPrice = "";
                }
                productViewModel.OriginalPrice = product.OriginalPrice;
                productViewModel.Rating = 5;
                productViewModel.IsTaxFree = product.IsTaxFree;
                productViewModel.ShortDescription = product.ShortDesc;
                productViewModel.ProductType = product.ProductType;
                productViewModel.IsOriginalPriceShow = product.IsOriginalPriceShow;
                // The two price flags are opposites: the view shows either the original price or
                // the promotion price, never both.
                productViewModel.IsPromotionPriceShow = !product.IsOriginalPriceShow;
                productViewModel.Weight = product.Weight;
                productViewModel.Width = product.Width;
                productViewModel.Height = product.Height;
                productViewModel.Length = product.Length;
                productViewModel.CompanyBranchId = product.CompanyBranchId;
                if(productViewModel.DisplayPrice == "")
                {
                    productViewModel.IsOriginalPriceShow = false;
                    productViewModel.IsPromotionPriceShow = false;                    
                }
                productViewModel.DurationInMinute = product.DurationInMinute;
                productViewModel.UnitType = product.UnitType;
                foreach (var contact in product.Contacts)
                {
                    ContactViewModel c = new ContactViewModel();
                    c.ContactType = contact.ContactType;
                    c.Display = contact.Display;
                    c.Url = contact.Url;
                    productViewModel.Contacts.Add(c);
                }
                // The category is optional. It is copied field by field only when present, and
                // otherwise the view model's Category stays unset.
                if (product.ProductCategoty != null)
                {
                    ProductCategoryViewModel p = new ProductCategoryViewModel();
                    p.Code = product.ProductCategoty.Code;
                    p.DisplayOrder = product.ProductCategoty.DisplayOrder;
                    p.Id = product.ProductCategoty.Id;
                    p.Name = product.ProductCategoty.Name;
                    productViewModel.Category = p;
                }

                // NORMAL PRODUCT
                if (product.ProductType == ProductType.NormalProduct)
                {
                    // The cart item is saved with quantity 1 before the cart page is pushed, so
                    // the cart page finds the item already stored.
                    var shoppingCart = new ShoppingCartViewModel();
                    shoppingCart.Product = productViewModel;
                    shoppingCart.Quantity = 1;
                    shoppingCart.BranchId = product.CompanyBranchId.ToString();
                    await _securityTokenDataStore.SaveShoppingCartItems(shoppingCart);

                    await CoreMethods.PushPageModel<ShoppingCartPageModel>(productViewModel, false, true);
                }
                else if (product.ProductType == ProductType.ServiceProduct) // SERVICE
                {
                    // Service and reservation products take the same path. A one-item appointment
                    // with an empty staff placeholder is opened at the date selection step. Any
                    // other product type pushes nothing, and the press guard is released below.
                    var appointmentItem = new RetailAppointmentViewModel();
                    // start from time
                    productViewModel.SelectedQuantity = 1;
                    appointmentItem.Products.Add(productViewModel);
                    appointmentItem.Staff = Utils.GetEmptyStaff();

                    await CoreMethods.PushPageModel<SelectAppointmentDatePageModel>(appointmentItem, false, true);
                }
                else if (product.ProductType == ProductType.Reservation) // Reservation
                {
                    var appointmentItem = new RetailAppointmentViewModel();
                    // start from time
                    productViewModel.SelectedQuantity = 1;
                    appointmentItem.Products.Add(productViewModel);
                    appointmentItem.Staff = Utils.GetEmptyStaff();

                    await CoreMethods.PushPageModel<SelectAppointmentDatePageModel>(appointmentItem, false, true);
                }
            }
            PressEnabled = true;
        }

        /// <summary>
        /// Looks up the product's branch among the company's branches and stores it as the current
        /// shop, so later cart or booking steps use that branch. If no branch matches the id,
        /// nothing is saved and the previous branch stays current. A loading dialog covers the
        /// service call.
        /// </summary>
        private async Task SwitchBranchAsync(int companyBranchId)
        {
            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                var branches = await _companyService.GetBranchesByCompany();

                // make sure current branch is suitable for the product
                var branchDTO = branches.FirstOrDefault(x => x.Id == companyBranchId);
                if (branchDTO != null)
                {
                    var shop = new ShopViewModel();
                    shop.ShopName = branchDTO.Name;
                    shop.Location = branchDTO.Address;
                    shop.BranchId = branchDTO.Id.ToString();
                    shop.Tagline = branchDTO.Tagline;
                    // Opening and closing times are taken from the OperationHours entry for
                    // today's weekday, by device time. With no entry for today, both come out
                    // null.
                    shop.OperatingHoursFrom = branchDTO.OperationHours.FirstOrDefault(x => x.DayOfWeek == DateTime.Now.DayOfWeek)?.OpenTime;
                    shop.OperatingHoursTo = branchDTO.OperationHours.FirstOrDefault(x => x.DayOfWeek == DateTime.Now.DayOfWeek)?.CloseTime;
                    await _securityTokenDataStore.SaveBranchInfo(shop);
                }
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Expects a parameter such as "3.139, 101.6869". Removing spaces gives "3.139,101.6869",
        /// which splits into exactly two parts and opens the maps app at that point. Input with no
        /// comma or with three parts, such as "1,2,3", does nothing. A null parameter fails on
        /// Replace and falls into the catch.
        /// </summary>
        private async Task NavigationAsync(string latlng)
        {
            try
            {
                latlng = latlng.Replace(" ", "");
                if (latlng.Contains(','))
                {
                    var splitted = latlng.Split(',');
                    if (splitted.Length == 2)
                    {
                        var lat = splitted[0];
                        var lng = splitted[1];
                        if (!string.IsNullOrEmpty(lat) && !string.IsNullOrEmpty(lng))
                        {
                            // double.Parse uses the invariant culture. Any parse or launch failure
                            // is swallowed by the catch, so the tap just has no effect.
                            var doubleLat = double.Parse(lat, CultureInfo.InvariantCulture);
                            var doubleLng = double.Parse(lng, CultureInfo.InvariantCulture);

                            var location = new Location(doubleLat, doubleLng);
                            // The empty Name gives the map pin no label. Default mode lets the
                            // maps app choose how to navigate.
                            var options = new MapLaunchOptions { NavigationMode = NavigationMode.Default, Name = "" };

                            await Map.OpenAsync(location, options);
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Used for WhatsApp, WeChat, Instagram, Twitter, YouTube and Facebook contacts. The URL
        /// opens in the system-preferred browser. A string that is not an absolute URI throws in
        /// the Uri constructor, and the catch swallows it.
        /// </summary>
        private async Task OpenExternalApp(string uri)
        {
            try
            {
                await Browser.OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Prefixes "mailto:" so the platform opens a mail composer addressed to the contact value.
        /// Any launch failure is swallowed.
        /// </summary>
        private async Task TapEmailAsync(string email)
        {
            try
            {
                await Launcher.OpenAsync(new Uri("mailto:" + email));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Same launch as OpenExternalApp, kept as a separate command for website contacts.
        /// </summary>
        private async Task TapWebsiteAsync(string uri)
        {
            try
            {
                await Browser.OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Prefixes "tel:" so the platform offers to dial the number. The string overload of
        /// Launcher.OpenAsync is used here, and any failure is swallowed.
        /// </summary>
        private async Task TapPhoneAsync(string hp)
        {
            try
            {
                await Launcher.OpenAsync("tel:" + hp);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Any parameter that is null or not a NoticeViewModel is ignored, which leaves Notice
        /// null. The ?. on Contacts means a missing list and an empty list both skip building the
        /// contact row.
        /// </summary>
        public override void Init(object noticeModel)
        {
            if (noticeModel != null && noticeModel is NoticeViewModel)
            {
                Notice = noticeModel as NoticeViewModel;
                if (Notice.Contacts?.Count > 0)
                {
                    BuildContactLayout(Notice.Contacts);
                }

                if(Notice.Product != null)
				{
                    IsProductButtonShow = true;
                }
            }
        }

        /// <summary>
        /// Runs only when the current page is the concrete details page, because the icons go
        /// straight into its _contactLayout. Icons are appended in the order of the contacts list.
        /// </summary>
        private void BuildContactLayout(List<ContactViewModel> contacts)
        {
            if (CurrentPage is RetailNoticeDetailsPage page)
            {
                foreach (var item in contacts)
                {
                    page._contactLayout.Children.Add(BuildSingleContactLayout(item));
                }
            }
        }

        /// <summary>
        /// Each contact becomes a padded 35 by 35 icon. Its tap gesture is bound to the command for
        /// its type, with the contact's Url as the parameter. A contact type not listed below still
        /// shows its icon but reacts to no tap.
        /// </summary>
        private ContentView BuildSingleContactLayout(ContactViewModel contact)
        {
            var cv = new ContentView();
            cv.Padding = new Thickness(15, 10, 15, 10);
            var image = new Image();
            image.WidthRequest = 35;
            image.HeightRequest = 35;
            image.Source = Utils.GetContactIconUrl(contact.ContactType);

            // Map contacts go to NavigationCommand, so their Url must hold "lat,lng" text for the
            // tap to do anything.
            if (contact.ContactType == ContactType.Phone)
            {
                cv.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = TapPhoneCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Website)
            {
                cv.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = TapWebsiteCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.WhatsApp)
            {
                cv.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Wechat)
            {
                cv.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Email)
            {
                cv.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = TapEmailCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Instagram)
            {
                cv.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Twitter)
            {
                cv.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.YouTube)
            {
                cv.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Facebook)
            {
                cv.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = OpenExternalAppCommand,
                    CommandParameter = contact.Url
                });
            }
            else if (contact.ContactType == ContactType.Map)
            {
                cv.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = NavigationCommand,
                    CommandParameter = contact.Url
                });
            }
            // The icon is placed last, after the gesture is attached, and is the view's only
            // content.
            cv.Content = image;
            return cv;
        }

        /// <summary>
        /// On Android, both read and write storage permission must be granted. Otherwise the method
        /// returns silently.
        /// </summary>
        private async Task ShareAsync()
        {
            if (IsPressed)
                return;
            PressEnabled = true;

            // external storage permission for share
            if (Device.RuntimePlatform == Device.Android)
            {
                var isReadStoragePermission = await Utils.IsReadStoragePermissionGranted();
                if (!isReadStoragePermission)
                    return;

                var isWriteStoragePermission = await Utils.IsWriteStoragePermissionGranted();
                if (!isWriteStoragePermission)
                    return;
            }

            // The deep link to this notice is appended to the message text after the HTML is
            // stripped out of it.
            string appLink = Utils.GetNoticeAppLink(Notice.NoticeId.ToString());
            // Runs on the main thread because it creates an Image and reads the page's _cvShare
            // bounds. Casting the bounds to int truncates them, so an X of 12.7 becomes 12. The
            // share image is the first media URL, or null if the notice has none.
            Device.BeginInvokeOnMainThread(() =>
            {
                var image = new Image() { Source = Notice.ImageMedia.FirstOrDefault()?.Url, Aspect = Aspect.AspectFit };
                var bounds = (CurrentPage as RetailNoticeDetailsPage)._cvShare.Bounds;
                var rect = new System.Drawing.Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
                DependencyService.Get<IShareService>().Share(Notice.Title, Utils.StripHTML(Notice.FullMessage) + appLink, image.Source, rect);
            });
            IsPressed = false;
        }

        /// <summary>
        /// Resumes the view-time stopwatch each time the page comes on screen.
        /// </summary>
        protected override void ViewIsAppearing(object sender, System.EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            _watch.Start();
        }

        /// <summary>
        /// Logging is started before Stop, but it runs on a background task, so the elapsed value
        /// it sends is read whenever that task runs. Any popups still open are closed when the page
        /// leaves.
        /// </summary>
        protected override async void ViewIsDisappearing(object sender, System.EventArgs e)
        {
            LogNoticeViewDuration();
            _watch.Stop();
            
            base.ViewIsDisappearing(sender, e);

            if (PopupNavigation.Instance.PopupStack.Any())
                await PopupNavigation.Instance.PopAllAsync(true);
        }

        /// <summary>
        /// Fire-and-forget: the task is not awaited, so the page does not wait for the analytics
        /// call. Notice.NoticeId is read inside that task.
        /// </summary>
        private void LogNoticeViewDuration()
        {
            Task.Run(async () => await _analyticService.LogAnnouncementViewDuration(_watch.ElapsedMilliseconds, Notice.NoticeId));
        }

        #endregion Methods
    }
}

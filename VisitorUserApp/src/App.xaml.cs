/*
 * Sets up local caching, the Material UI library and the dependency container, then chooses the
 * root page by whether a stored user subject exists: an onboarding navigation stack if none,
 * otherwise a five-tab bottom bar. The guest and signed-in tab layouts share one tab-change
 * handler, which refreshes notification and branch pages when their tab is selected. App links are
 * routed by substring match on the URL. Announcement links load a notice by its id query value and
 * show its details. Payment-success links on iOS close the payment web view and may ask an open
 * appointment confirmation to requery. The constructor must register dependencies before Init
 * resolves services from FreshIOC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Akavache;
using FreshMvvm;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Application;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Abstractions.pelnoRix;
using VisitorUserApp.Enum;
using VisitorUserApp.Page.Appointment;
using VisitorUserApp.Page.Menu;
using VisitorUserApp.Page.Notification;
using VisitorUserApp.PageModel;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.PageModel.Auth;
using VisitorUserApp.PageModel.Booking;
using VisitorUserApp.PageModel.Menu;
using VisitorUserApp.PageModel.Notice;
using VisitorUserApp.PageModel.Notification;
using VisitorUserApp.PageModel.RetailAdmin;
using VisitorUserApp.PageModel.Settings;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Menu;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Application = Xamarin.Forms.Application;
using TabbedPage = Xamarin.Forms.TabbedPage;

namespace VisitorUserApp
{
    public partial class App : Application
    {
        /// <summary>
        /// Names passed to FreshMvvm navigation containers; the onboarding stack and both tabbed
        /// layouts all use LOGIN_CONTAINER_NAME.
        /// </summary>
        public const string MAIN_CONTAINER_NAME = "MainContainer";
        public const string LOGIN_CONTAINER_NAME = "LOGIN_CONTAINER_NAME";
        public const string MESSENGER_OPEN_SERVICE = "MESSENGER_OPEN_SERVICE";
        public const string AppLinkDomain = "fentadorglobal.com";
        public const string AppLinkAppName = "/com.talsavel.ralreren";
        /// <summary>
        /// The app-link paths below are matched with Contains against the whole link URL, so a path
        /// counts wherever it appears in the string.
        /// </summary>
        public const string AnnouncementAppLinkpath = "/notice/details"; 
        public const string PaymentSuccessAppLinkpath = "/payment/success";

        public static bool AppFirstLoad = true;

        public const string APPOINT_WITHOUT_HOST = "APPOINT_WITHOUT_HOST";
        public const string APPOINT_WITH_HOST = "APPOINT_WITH_HOST";
        public const string Order_Product = "Order_Product";
        public const string ADS = "ADS";
        public const string LOYALTY = "LOYALTY";
        public const string LUCKY_DRAW = "LUCKY_DRAW";
        public const string IN_HOUSE_DELIVERY = "IN_HOUSE_DELIVERY";
        public const string SELF_PICKUP = "SELF_PICKUP";
        public const string VOUCHER_CODE = "VOUCHER_CODE";
        public const string DINE_IN_ORDER = "DINE_IN_ORDER";
        public const string PAYMENT = "PAYMENT";
        public const string DELIVERY_FEE_BY_KG = "DELIVERY_FEE_BY_KG";
        public const string VOUCHER_DISCOUNT_EXCLUDE_DELIVERYFEE = "VOUCHER_DISCOUNT_EXCLUDE_DELIVERYFEE";
        public const string MEMBERSHIP = "MEMBERSHIP";
        /// <summary>
        /// The call order matters: the cache and UI library are initialised and services registered
        /// before Init picks the first page.
        /// </summary>
        public App(AppBootstrap bootstrap)
        {
            InitializeComponent();
            // Akavache gets its application name here, before any registered service is resolved
            // during Init.
            Akavache.Registrations.Start("Talsavel");
            XF.Material.Forms.Material.Init(this);
            // Must precede Init, which resolves ISecurityTokenDataStore from FreshIOC and would
            // fail if it were not registered.
            bootstrap.RegisterDependencies();
            Init();
        }

        public static void Init()
        {
            var tokenStore = FreshIOC.Container.Resolve<ISecurityTokenDataStore>();
            string appSub = null;
            // Blocks the caller until the stored subject is read, so MainPage is assigned before
            // the constructor returns.
            Task.Run(async () =>
            {
                appSub = await tokenStore.GetUserSubAsync();
            }).Wait();

            // A null or empty subject counts as signed out and leads to onboarding; any other
            // value builds the signed-in tabs.
            if (string.IsNullOrEmpty(appSub))
            {
                var fNav = new FreshNavigationContainer(FreshPageModelResolver.ResolvePageModel<OnBoardingPageModel>(), LOGIN_CONTAINER_NAME)
                {
                    BarBackgroundColor = Color.FromHex("#EDF1F4"),
                    BarTextColor = Color.Black
                };

                Current.MainPage = fNav;
            }
            else
            {
                if (!string.IsNullOrEmpty(appSub))
                {
                    GoToMainPage();
                }
            }

        }

        /// <summary>
        /// Initializes the guest page.
        /// </summary>
        public static void GoToGuestPage()
        {
            // Same five tabs as the signed-in layout, but it resolves no services, always shows
            // the plain booking tab and passes no data to any tab.
            var tabbedNavigationPage = new FreshTabbedNavigationContainer(LOGIN_CONTAINER_NAME);

            // Hooked before tabs are added so that selecting a tab refreshes its page.
            tabbedNavigationPage.CurrentPageChanged += MainPage_CurrentPageChanged;

            // Moves the tab bar to the bottom on Android; other platforms ignore this
            // platform-specific setting.
            tabbedNavigationPage.On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);

            tabbedNavigationPage.BarTextColor = Utils.GetBtmNavBarUnselectColor();
            tabbedNavigationPage.UnselectedTabColor = Utils.GetBtmNavBarUnselectColor();
            tabbedNavigationPage.SelectedTabColor = Utils.GetBtmNavBarSelectedColor();
            tabbedNavigationPage.BarBackgroundColor = Utils.GetBtmNavBarBackgroundColor();

            //Home Page
            tabbedNavigationPage.AddTab<RetailHomePageModel>(AppResources.Home, "ic_r_home_white.png", null);

            //Booking Page
            tabbedNavigationPage.AddTab<RetailBookingPageModel>(AppResources.Booking, "ic_r_booking_white.png", null);

            //Menu Page
            tabbedNavigationPage.AddTab<BranchDetailsPageModel>(AppResources.Menu, "ic_r_menu_white.png", null);

            //Notification Page
            tabbedNavigationPage.AddTab<RetailNotificationPageModel>(AppResources.Notification, "ic_r_notification_white.png", null);

            //Account Page
            tabbedNavigationPage.AddTab<SettingsPageModel>(AppResources.Account, "ic_account.png", null);

            Current.MainPage = tabbedNavigationPage;
        }

        /// <summary>
        /// Initializes the main page.
        /// </summary>
        public static void GoToMainPage()
        {
            var tabbedNavigationPage = new FreshTabbedNavigationContainer(LOGIN_CONTAINER_NAME);

            tabbedNavigationPage.CurrentPageChanged += MainPage_CurrentPageChanged;

            var applicationService = FreshIOC.Container.Resolve<IApplicationService>();

            var pushNotificationService = FreshIOC.Container.Resolve<IPushNotificationService>();

            var tokenStore = FreshIOC.Container.Resolve<ISecurityTokenDataStore>();

            // OneSignal is initialised every time this layout is built, not once per process.
            pushNotificationService.InitOneSignal();

            string staffId = null;

            string companyId = null;

            List<string> modules = new List<string>();

            ShopViewModel branchDetail = null;

            // Blocks until the staff id, staff company id and remote module list are loaded,
            // because the booking tab choice below depends on the first two.
            Task.Run(async () =>
            {
                staffId = await tokenStore.GetStaffIdAsync();
                companyId = await tokenStore.GetStaffCompanyId();
                modules = await applicationService.LoadRemoteAppSettings();
            }).Wait();

            tabbedNavigationPage.On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);

            tabbedNavigationPage.BarTextColor = Utils.GetBtmNavBarUnselectColor();
            tabbedNavigationPage.UnselectedTabColor = Utils.GetBtmNavBarUnselectColor();
            tabbedNavigationPage.SelectedTabColor = Utils.GetBtmNavBarSelectedColor();
            tabbedNavigationPage.BarBackgroundColor = Utils.GetBtmNavBarBackgroundColor();

            //Home Page
            tabbedNavigationPage.AddTab<RetailHomePageModel>(AppResources.Home, "ic_r_home_white.png", null);

            //Booking Page
            if (!string.IsNullOrWhiteSpace(staffId) && companyId == Utils.GetCompanyId().ToString())
            {
                // Staff of this app's company get the appointment manager. For example, staffId
                // "12" with companyId equal to Utils.GetCompanyId().ToString() picks this tab. A
                // blank staffId, or a different company id, falls through to the booking tab.
                tabbedNavigationPage.AddTab<AppointmentManagerPageModel>(AppResources.Appointment, "ic_r_booking_white.png", null);
            }
            else
            {
                tabbedNavigationPage.AddTab<RetailBookingPageModel>(AppResources.Booking, "ic_r_booking_white.png", null);
            }

            //Menu Page
            tabbedNavigationPage.AddTab<BranchDetailsPageModel>(AppResources.Menu, "ic_r_menu_white.png", branchDetail);

            //Notification Page
            tabbedNavigationPage.AddTab<RetailNotificationPageModel>(AppResources.Notification, "ic_r_notification_white.png", null);

            //Account Page
            tabbedNavigationPage.AddTab<SettingsPageModel>(AppResources.Account, "ic_account.png", null);

            // Replacing MainPage discards whatever root was shown before, including the onboarding
            // stack.
            Current.MainPage = tabbedNavigationPage;

        }

        /// <summary>
        /// To detect current tab changes
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private static async void MainPage_CurrentPageChanged(object sender, EventArgs e)
        {
            // Acts only when the selected tab is a NavigationPage, and looks only at the page on
            // top of that tab's stack. If another page has been pushed over the tab's root, no
            // refresh runs.
            if (sender is TabbedPage)
            {
                TabbedPage navPage = (TabbedPage)sender;

                if (navPage.CurrentPage is NavigationPage)
                {
                    NavigationPage pageToRefresh = (NavigationPage)navPage.CurrentPage;

                    if (pageToRefresh.CurrentPage is NotificationPage)
                    {
                        var notificationPageModel = pageToRefresh.CurrentPage as NotificationPage;

                        var viewModel = notificationPageModel.BindingContext as NotificationPageModel;

                        // Selecting the notification tab marks its notifications as read.
                        await viewModel.ClearUnreadNotification();
                    }
                    else if (pageToRefresh.CurrentPage is BranchDetailsPage)
                    {
                        var shopDetailsPage = pageToRefresh.CurrentPage as BranchDetailsPage;

                        var viewModel = shopDetailsPage.BindingContext as BranchDetailsPageModel;

                        // Re-checks the chosen branch each time the menu tab is selected.
                        await viewModel.CheckBranchSelected();
                    }
                    else if (pageToRefresh.CurrentPage is RetailNotificationPage)
                    {
                        var notificationPageModel = pageToRefresh.CurrentPage as RetailNotificationPage;

                        var viewModel = notificationPageModel.BindingContext as RetailNotificationPageModel;

                        // Reloads the retail notification list via its command, passing no
                        // parameter.
                        viewModel.GetNotificationsCommand.Execute(null);
                    }
                }
            }

        }


        protected override void OnStart()
        {
            // Starts App Center with the Analytics and Crashes modules, using a per-platform key
            // string.
            AppCenter.Start("android={android-app-secret};" +
                  "ios={ios-app-secret}",
                  typeof(Analytics), typeof(Crashes));
        }

        protected override void OnSleep()
        {

        }

        protected override void OnResume()
        {

        }

        /// <summary>
        /// Runs when the OS opens the app through a link. The branches depend on which known path
        /// the URL contains; other links only reach the base call.
        /// </summary>
        protected async override void OnAppLinkRequestReceived(Uri uri)
        {
            var url = uri.ToString();

            if (url.Contains(AnnouncementAppLinkpath))
            {
                int id = 0;
                // A missing or non-numeric id leaves id at 0, so nothing loads. For example,
                // "?id=42" gives 42 and opens that notice, while "?id=abc" gives 0.
                int.TryParse(GetAnnouncementId(uri), out id);
                if (id > 0)
                {
                    var noticeService = FreshIOC.Container.Resolve<INoticeService>();
                    var currentNoticeDetail = await noticeService.GetNoticeDetail(id);
                    foreach (var item in currentNoticeDetail.ImageMedia)
                    {
                        // Each image URL is a relative path, turned into an absolute address by
                        // prefixing the storage base address before the page binds to it.
                        item.Url = "https://talsavelstorage.blob.core.windows.net/" + item.Url;
                    }
                    // Formats the creation time as two-digit day, abbreviated month name and
                    // four-digit year.
                    currentNoticeDetail.DateMessage = currentNoticeDetail.CreatedTime.ToString("dd MMM yyyy") ?? "";
                    // Sets the details page as the whole MainPage rather than pushing it, so the
                    // tabbed container is replaced.
                    MainPage = FreshPageModelResolver.ResolvePageModel<RetailNoticeDetailsPageModel>(currentNoticeDetail);
                }

            }
            else if (url.Contains(PaymentSuccessAppLinkpath))
            {
                // Only iOS handles payment success here; on other platforms this branch does
                // nothing before the base call.
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
                {
                    // Closes the iOS payment web view through the platform service before the
                    // modal stack is inspected.
                    DependencyService.Get<IiPay88PaymentService>().PopiOSWebView();
                    // Only the top modal is examined. The requery runs only when that modal is a
                    // NavigationPage showing the appointment confirmation page and pelnoRix is the
                    // selected payment method.
                    if (MainPage.Navigation.ModalStack.LastOrDefault() is NavigationPage modalNavigationPage)
                    {
                        if (modalNavigationPage.CurrentPage is AppointmentConfirmationPage appointmentConfirmationPage)
                        {
                            if (appointmentConfirmationPage.BindingContext is AppointmentConfirmationPageModel appointmentConfirmationPageModel)
                            {
                                if (appointmentConfirmationPageModel.CurrentPaymentMethod != null
                                    && appointmentConfirmationPageModel.CurrentPaymentMethod.PaymentMethodEnum == PaymentMethodEnum.pelnoRix)
                                {
                                    // When the attempt counter is above 1 the method returns here,
                                    // which also skips the base call. At 0 or 1 the requery runs.
                                    if (appointmentConfirmationPageModel.norveVo88RequeryAttempt > 1)
                                    {
                                        return;
                                    }
                                    appointmentConfirmationPageModel.RequeryPelnorix();

                                }

                            }
                        }
                    }
                }
            }
            // Reached after every path except the early return above.
            base.OnAppLinkRequestReceived(uri);
        }

        private string GetAnnouncementId(Uri url)
        {
            // ParseQueryString yields null when no id key exists; int.TryParse then fails and the
            // caller's id stays 0.
            return HttpUtility.ParseQueryString(url.Query).Get("id");
        }

        private string GetReferralCodeFromQueryString(Uri url)
        {
            // Reads the "c" query value from the link; returns null if the key is absent.
            return HttpUtility.ParseQueryString(url.Query).Get("c");
        }
    }
}

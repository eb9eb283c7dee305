/*
 * Tests notices and notifications end to end through page models and the pages' own controls.
 * Covered are the home notice list and its refresh, notice details with share, contact and Get It
 * Now, app links to a notice, nearby promotions and the notification tab's rows. Effects are
 * checked in the share service, printed launcher output, the local store and the test server's
 * State. Every read or change of State.Current is made under a lock on it. OpenNotice,
 * OpenNotificationTab and Tap are the shared steps; Tap goes back to the list before returning the
 * model it opened.
 */
using System;
using System.Linq;
using FormsHost;
using VisitorApi;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Page;
using VisitorUserApp.Page.Notice;
using VisitorUserApp.PageModel;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.PageModel.Auth;
using VisitorUserApp.PageModel.Booking;
using VisitorUserApp.PageModel.Loyalty;
using VisitorUserApp.PageModel.LuckyDraw;
using VisitorUserApp.PageModel.Menu;
using VisitorUserApp.PageModel.NearbyPromo;
using VisitorUserApp.PageModel.Notice;
using VisitorUserApp.PageModel.Notification;
using VisitorUserApp.PageModel.Settings;
using VisitorUserApp.ViewModel.Notification;
using Xamarin.Forms;
using Xunit;
using static VisitorUserApp.Tests.TestApp;

namespace VisitorUserApp.Tests
{
    public class NoticeTests
    {
        const string Alice = "alice@example.com", AlicePassword = "Alice#2026";
        /// <summary>
        /// Prefix of a notice's app link; the notice id is appended to it.
        /// </summary>
        const string NoticeLink = "https://fentadorglobal.com/com.talsavel.ralreren/notice/details?id=";

        [Fact]
        public void HomeListsTheStoreNoticesAndOpensOneWhoseViewIsLogged()
        {
            SignIn(Alice, AlicePassword);
            var home = WaitFor<RetailHomePageModel>();
            // The signed-in user sees four notices, in this order.
            Until(() => home.Notices.Count == 4);
            Assert.Equal(new[] { "Become a VIP", "Coffee Tasting Evening", "New Latte Art", "Haircut Week" }, home.Notices.Select(n => n.Title));

            // A refresh keeps the same four and ends with IsNoticeRefreshing false.
            home.GetNoticeCommand.Execute(null);
            Until(() => !home.IsNoticeRefreshing && home.Notices.Count == 4);

            var details = OpenNotice(home, "New Latte Art");
            Assert.Equal(1, details.Notice.NoticeId);
            // The notice has exactly one contact entry.
            Assert.Single(((RetailNoticeDetailsPage)details.CurrentPage)._contactLayout.Children);

            details.BackCommand.Execute(null);
            WaitFor<RetailHomePageModel>();
            // The view is logged on the server as an Announcement with the notice id and this
            // user's sub.
            Until(() => Logs("Announcement").Any(l => l.Id == 1 && l.Sub == "0b6f6a2e-1111-4c1e-9a11-000000000001"));
        }

        [Fact]
        public void ShareHandsTheNoticeTextAndItsAppLinkToTheShareService()
        {
            SignIn(Alice, AlicePassword);
            var details = OpenNotice(WaitFor<RetailHomePageModel>(), "Become a VIP");

            details.ShareCommand.Execute(null);
            // The shared text ends with the notice link carrying id 3.
            Until(() => ShareService.LastShared?.EndsWith(NoticeLink + "3") == true);
            Assert.StartsWith("Join the VIP membership today.", ShareService.LastShared);

            // Its phone contact opens the dialler on the number.
            using var output = new Printed();
            // The first contact entry carries a tap recognizer whose command, run with its
            // parameter, dials the number.
            var phone = ((RetailNoticeDetailsPage)details.CurrentPage)._contactLayout.Children[0].GestureRecognizers.OfType<TapGestureRecognizer>().Single();
            phone.Command.Execute(phone.CommandParameter);
            Assert.Contains("[Launcher] would open tel:+60312345678\n", output.Text.Replace("\r", ""));

            // A promotion found nearby (standing at Demo Central) shares the promoting company's link.
            details.BackCommand.Execute(null);
            // The location is set through these variables to the branch's position for the nearby
            // search; finally clears them so later tests start without a location.
            Environment.SetEnvironmentVariable("ESSENTIALS_LATITUDE", "3.139");
            Environment.SetEnvironmentVariable("ESSENTIALS_LONGITUDE", "101.6869");
            try
            {
                WaitFor<RetailHomePageModel>().SearchNearbyCommand.Execute(null);
                var nearby = WaitFor<NearbyPromoListPageModel>();
                Until(() => nearby.Notices.Any(n => n.Title == "New Latte Art"));
                nearby.SelectedNotice = nearby.Notices.Single(n => n.Title == "New Latte Art");
                WaitFor<NearbyPromoDetailPageModel>().ShareCommand.Execute(null);
                Until(() => ShareService.LastShared?.EndsWith("https://fentadorglobal.com/com.talsavel.ralreren/nearby/details?id=12") == true);
                Assert.StartsWith("Our baristas have new designs.", ShareService.LastShared);
            }
            finally
            {
                Environment.SetEnvironmentVariable("ESSENTIALS_LATITUDE", null);
                Environment.SetEnvironmentVariable("ESSENTIALS_LONGITUDE", null);
            }
        }

        [Fact]
        public void GetItNowSwitchesToTheProductsBranchThenFillsTheCartOrOpensTheDatePage()
        {
            SignIn(Alice, AlicePassword);
            var store = Resolve<ISecurityTokenDataStore>();

            var latte = OpenNotice(WaitFor<RetailHomePageModel>(), "New Latte Art");
            Assert.True(latte.IsProductButtonShow);
            // Get It Now on a product notice switches to the product's branch, puts one of the
            // product in the cart and opens the cart.
            latte.ShowProductCommand.Execute(null);
            WaitFor<ShoppingCartPageModel>();
            Assert.Equal("1", store.GetBranchInfo().Result.BranchId);
            var line = Assert.Single(store.GetShoppingCartItem().Result);
            Assert.Equal(("Latte", 1), (line.Product.Name, line.Quantity));

            // Restarts the app before the second notice.
            Restart();
            var haircut = OpenNotice(WaitFor<RetailHomePageModel>(), "Haircut Week");
            // A service notice opens the date page for branch 2, with the service and the default
            // staff choice filled in.
            haircut.ShowProductCommand.Execute(null);
            var date = WaitFor<SelectAppointmentDatePageModel>();
            Assert.Equal("2", store.GetBranchInfo().Result.BranchId);
            Assert.Equal("Haircut", Assert.Single(date.Appointment.Products).Name);
            Assert.Equal("Suprise Me", date.Appointment.Staff.Name);
        }

        [Fact]
        public void AnAppLinkToANoticeShowsItAndABadIdIsIgnored()
        {
            SignIn(Alice, AlicePassword);
            var app = Application.Current;
            // Links with no id, or an empty, non-numeric, zero or negative id, are each ignored,
            // leaving the tab page as MainPage.
            foreach (var query in new[] { "", "?id=", "?id=abc", "?id=0", "?id=-3" })
            {
                app.SendOnAppLinkRequestReceived(new Uri("https://fentadorglobal.com/com.talsavel.ralreren/notice/details" + query));
            }
            Assert.IsAssignableFrom<TabbedPage>(app.MainPage);

            // A valid id replaces MainPage with the notice details page.
            app.SendOnAppLinkRequestReceived(new Uri(NoticeLink + "3"));
            Until(() => app.MainPage is RetailNoticeDetailsPage);
            var details = WaitFor<RetailNoticeDetailsPageModel>();
            Assert.Equal("Become a VIP", details.Notice.Title);
            Assert.Equal("https://talsavelstorage.blob.core.windows.net/notices/vip.jpg", details.Notice.ImageMedia.Single().Url);
        }

        [Fact]
        public void NotificationTabListsNewestFirstAndOpensEachKind()
        {
            SignIn("bob@example.com", "Bob#2026");
            var notifications = OpenNotificationTab();
            // Rows come newest first.
            Assert.Equal(new[] { "Become a VIP", "You won a prize", "Points earned", "A voucher for you", "Order ready", "Removed announcement", "Booking update" },
                notifications.Notifications.Select(n => n.Title));

            // Each kind of row opens its own page; Tap goes back each time, so every tap starts
            // from the list.
            Assert.Equal("Become a VIP", Tap<RetailNoticeDetailsPageModel>(notifications, NotificationType.Announcement).Notice.Title);
            // An appointment row opens the booking with id 1.
            Assert.Equal(1, Tap<RetailBookingDetailPageModel>(notifications, NotificationType.Appointment).Appointment.Id);
            Tap<LuckyDrawMainPageModel>(notifications, NotificationType.LuckyDrawEntry);
            Tap<MyVoucherListPageModel>(notifications, NotificationType.BranchVoucher);
            Tap<LoyaltyPointHistoryPageModel>(notifications, NotificationType.LoyaltyTransaction);
        }

        [Fact]
        public void HomeKeepsItsListWhenShownAgainAndOnlyARefreshReloadsIt()
        {
            SignIn(Alice, AlicePassword);
            var home = WaitFor<RetailHomePageModel>();
            Until(() => home.Notices.Count == 4);
            // ImageUrl joins the photo domain with the notice's stored path.
            Assert.Equal(Utils.GetPhotoDomain() + "notices/vip.jpg", home.Notices[0].ImageUrl);
            // A notice is added on the server after the home list has loaded.
            lock (State.Current)
            {
                State.Current.Notices.Add(new VisitorApi.Notice
                {
                    NoticeId = 50, CompanyId = 12, BranchId = 1, Title = "Flash Sale", CreatedTime = DateTime.UtcNow,
                    StartDateTime = DateTime.UtcNow.AddDays(-1), EndDateTime = DateTime.UtcNow.AddDays(1)
                });
            }

            // Coming back from a notice does not refetch, so the list is still four long.
            OpenNotice(home, "Coffee Tasting Evening").BackCommand.Execute(null);
            WaitFor<RetailHomePageModel>();
            Assert.Equal(4, home.Notices.Count);

            home.GetNoticeCommand.Execute(null);
            Until(() => home.Notices.Count == 5 && !home.IsNoticeRefreshing);
            // The new notice comes first, and with no image its ImageUrl is null.
            Assert.Equal("Flash Sale", home.Notices[0].Title);
            Assert.Null(home.Notices[0].ImageUrl);
        }

        [Fact]
        public void AGuestIsAskedToLogInForGetItNowAndHasNoNotifications()
        {
            // Starts without signing in; continuing as a guest reaches the home page.
            Start();
            WaitFor<OnBoardingPageModel>().ContinueAsGuestCommand.Execute(null);
            var details = OpenNotice(WaitFor<RetailHomePageModel>(), "New Latte Art");

            details.ShowProductCommand.Execute(null);
            // A guest gets a login prompt and stays on the same notice page.
            Until(() => Said("Login Required: Please login to continue"));
            Assert.Same(details, PageModel<RetailNoticeDetailsPageModel>());

            // Answering yes to the same prompt leads to the login page.
            Answer(true);
            details.ShowProductCommand.Execute(null);
            WaitFor<LoginPageModel>();

            // Starts again as a guest to check that the notification list is empty but not null.
            Start();
            WaitFor<OnBoardingPageModel>().ContinueAsGuestCommand.Execute(null);
            WaitFor<RetailHomePageModel>();
            var tabs = (TabbedPage)Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children.Single(c => c.Title == "Notification");
            var notifications = WaitFor<RetailNotificationPageModel>();
            Until(() => notifications.Notifications != null);
            Assert.Empty(notifications.Notifications);
        }

        [Fact]
        public void NotificationRowsWithNothingToOpenStayPutAndTheTabRefetchesWhenSelected()
        {
            SignIn("bob@example.com", "Bob#2026");
            var notifications = OpenNotificationTab();

            // An appointment row without its id, and an announcement the server no longer has.
            foreach (var title in new[] { "Booking update", "Removed announcement" })
            {
                // Selecting a row with nothing to open only clears the selection; the notification
                // page stays current.
                notifications.SelectedNotification = notifications.Notifications.Single(n => n.Title == title);
                Until(() => notifications.SelectedNotification == null);
                Assert.Same(notifications, PageModel<RetailNotificationPageModel>());
            }

            lock (State.Current)
            {
                // Adds a new notification on the server for the second test user's sub.
                State.Current.Notify("0b6f6a2e-2222-4c1e-9a11-000000000002", "Closed on Sunday", "Both branches close this Sunday.", 5);
            }
            var tabs = (TabbedPage)Application.Current.MainPage;
            // Leaving the tab and selecting it again refetches: 7 rows become 8, with the new one
            // first and dated just now.
            tabs.CurrentPage = tabs.Children[0];
            tabs.CurrentPage = tabs.Children.Single(c => c.Title == "Notification");
            Until(() => notifications.Notifications.Count == 8);
            Assert.Equal(("Closed on Sunday", "Just now"), (notifications.Notifications[0].Title, notifications.Notifications[0].Duration));
        }

        /// <summary>
        /// Taps a home notice by title and returns its details model, checking that it holds the
        /// same notice object as the list.
        /// </summary>
        static RetailNoticeDetailsPageModel OpenNotice(RetailHomePageModel home, string title)
        {
            Until(() => home.Notices.Any(n => n.Title == title));
            var notice = home.Notices.Single(n => n.Title == title);
            // As a tap on the list: the selection runs GoNoticeDetailsPageCommand.
            ((RetailHomePage)home.CurrentPage)._noticeCollection.SelectedItem = notice;
            var details = WaitFor<RetailNoticeDetailsPageModel>();
            Assert.Same(notice, details.Notice);
            return details;
        }

        /// <summary>
        /// Selects the Notification tab and waits for a non-empty list, so it only suits users who
        /// have notifications.
        /// </summary>
        static RetailNotificationPageModel OpenNotificationTab()
        {
            var tabs = (TabbedPage)Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children.Single(c => c.Title == "Notification");
            var notifications = WaitFor<RetailNotificationPageModel>();
            Until(() => notifications.Notifications?.Count > 0);
            return notifications;
        }

        /// <summary>Taps the first row of a kind (as the list's selection does), returns what opens, and goes back.</summary>
        static T Tap<T>(RetailNotificationPageModel notifications, NotificationType type) where T : BasePageModel
        {
            notifications.SelectedNotification = notifications.Notifications.First(n => n.Type == type);
            var opened = WaitFor<T>();
            opened.BackCommand.Execute(null);
            WaitFor<RetailNotificationPageModel>();
            Until(() => notifications.SelectedNotification == null);
            return opened;
        }

        /// <summary>
        /// Copies the server's log entries of one kind under the lock, so callers read a snapshot.
        /// </summary>
        static LogEntry[] Logs(string kind)
        {
            lock (State.Current)
            {
                return State.Current.Logs.Where(l => l.Kind == kind).ToArray();
            }
        }
    }
}

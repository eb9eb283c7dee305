/*
 * End-to-end xUnit checks of the VIP membership flow, freebie claims, nearby promotions and
 * promoting-branch pages, driven through page models and page views. Each check signs in or
 * continues as a guest, then walks the screens with WaitFor and Until, answering dialogs ahead of
 * time with Answer. Location comes from the ESSENTIALS_LATITUDE and ESSENTIALS_LONGITUDE
 * environment variables set by SignInAt, and every check that sets them clears them in a finally
 * block so later checks start without a location. Payment results are collected by subscribing to
 * MessagingCenter in GatewayCallbacks.
 */
using System.Linq;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.pelnoRix;
using VisitorUserApp.DTO.pelnoRix;
using VisitorUserApp.Enum;
using VisitorUserApp.PageModel.Membership;
using VisitorUserApp.PageModel;
using VisitorUserApp.PageModel.Auth;
using VisitorUserApp.PageModel.Menu;
using VisitorUserApp.PageModel.NearbyPromo;
using VisitorUserApp.PageModel.Settings;
using Xamarin.Forms;
using Xunit;
using static VisitorUserApp.Tests.TestApp;

namespace VisitorUserApp.Tests
{
    /// <summary>
    /// Checks for membership card contents, buying the membership, claiming freebies, nearby
    /// promotions and guest access.
    /// </summary>
    public class MembershipTests
    {
        [Fact]
        public void MembershipCardShowsJoinForANonMemberAndDetailsForAMember()
        {
            var settings = OpenAccount("alice@example.com", "Alice#2026");
            // Alice is not a member, so the card offers joining and lists the benefits.
            Until(() => settings.HeaderText == "Join VIP");
            Assert.True(settings.HasMembershipModule);
            Assert.False(settings.IsFreebiesValidToClaim);
            Assert.Equal(new[] { "2 free gifts", "5% off every order", "Birthday treat" }, CardTexts(settings));
            settings.ViewAllBenefitsCommand.Execute(null);
            var benefits = WaitFor<VIPBenefitsPageModel>();
            Assert.Equal("Join VIP", benefits.HeaderText);
            Assert.Equal(3, benefits.MemberBenefits.Count);

            settings = OpenAccount("bob@example.com", "Bob#2026");
            Until(() => settings.HeaderText == "VIP Member");
            Assert.True(settings.IsFreebiesValidToClaim);
            // Bob is a member: his card shows his balance and expiry date instead of the benefits.
            Assert.Equal(new[] { "Balance: RM 50.00", "Expiring at 01/06/2027" }, CardTexts(settings));
            settings.ViewAllBenefitsCommand.Execute(null);
            var details = WaitFor<MembershipDetailsPageModel>();
            // For a member, "view all" opens the details page instead of the join page.
            Assert.Equal("VIP MEMBER SINCE 01/06/2026", details.IntroText);
            Assert.Equal("Birthday treat", details.MemberBenefits.Last().Description);
        }

        [Fact]
        public void JoinNowBuysTheMembershipOnlyWhenTheGatewayAnswersPaid()
        {
            var settings = OpenAccount("alice@example.com", "Alice#2026");
            Until(() => settings.HeaderText == "Join VIP");
            settings.ViewAllBenefitsCommand.Execute(null);
            var benefits = WaitFor<VIPBenefitsPageModel>();
            // The prices are shown as "RM" followed by the amount with one decimal place.
            Assert.Equal("RM99.0", benefits.PromotionPrice);
            Assert.Equal("RM120.0", benefits.OriginalPrice);

            // The gateway stand-in answers unpaid: nothing is bought and the page stays.
            var callbacks = GatewayCallbacks();
            benefits.JoinNowCommand.Execute(null);
            // A completed attempt leaves one callback and re-enables the button.
            Until(() => callbacks.Count == 1 && benefits.PressEnabled);
            Assert.Equal(NorveVo88PaymentCallbackAction.Cancelled, callbacks[0].Action);
            Assert.Same(benefits, PageModel<VIPBenefitsPageModel>());
            // A cancelled payment creates no membership account.
            Assert.Null(Resolve<IMembershipService>().GetMembershipAccount().Result);

            // The gateway's next answer becomes paid, for one call only.
            FormsHost.PaymentGatewayService.AnswerPaidOnce();
            benefits.JoinNowCommand.Execute(null);
            var success = WaitFor<MembershipPaymentSuccessfulPageModel>();
            Assert.Equal("VIP", success.Membership.Name);
            // After purchase the benefits page is removed from the navigation stack, so going back
            // does not offer joining again.
            Until(() => !success.CurrentPage.Navigation.NavigationStack.Any(p => p is Page.Membership.VIPBenefitsPage));
            var account = Resolve<IMembershipService>().GetMembershipAccount().Result;
            Assert.False(account.FreebieClaimed);
            // The membership runs 12 months from today's UTC date, and its freebies start
            // unclaimed.
            Assert.Equal(System.DateTime.UtcNow.Date.AddMonths(12), account.EndDate.ToUniversalTime().Date);

            // The success page leads on to the freebies of the plan just bought.
            success.ClaimFreebiesCommand.Execute(null);
            var list = WaitFor<FreebiesListPageModel>();
            Until(() => list.Freebies?.Count == 4);
            // A freshly bought plan allows two freebies, and none is chosen yet.
            Assert.Equal("0/2 selected", list.SelectedQuantityText);
        }

        [Fact]
        public void MemberClaimsTheFreebiesToADeliveryAddress()
        {
            var settings = OpenAccount("bob@example.com", "Bob#2026");
            Until(() => settings.IsFreebiesValidToClaim);
            settings.GoFreebiesListPage.Execute(null);
            var list = WaitFor<FreebiesListPageModel>();
            Until(() => list.Freebies?.Count == 4);
            Assert.Equal("0/2 selected", list.SelectedQuantityText);
            // Each pick opens the freebie's detail page, books it and returns to the list, so the
            // count rises: 0/2, then 1/2, then 2/2.
            Pick(list, "Ceramic Mug");
            Pick(list, "Tote Bag");
            Assert.Equal("2/2 selected", list.SelectedQuantityText);

            list.GoConfirmPageCommand.Execute(null);
            var confirm = WaitFor<FreebiesBookingConfirmationPageModel>();
            confirm.SelectLocationCommand.Execute(null);
            var addresses = WaitFor<SelectDeliveryAddressPageModel>();
            Until(() => addresses.Addresses?.Count == 1);
            // Choosing the only saved address returns to the confirmation page with its name,
            // "OFFICE".
            addresses.SelectAddressCommand.Execute(addresses.Addresses[0]);
            Until(() => IsBack(confirm) && confirm.LocationName == "OFFICE");
            // Finalizing asks a confirmation question, answered yes in advance.
            Answer(true);
            confirm.FinalizeOrderCommand.Execute(null);
            WaitFor<SuccessFreebiesBookingPageModel>();
            Assert.True(Said("Do you wish to proceed?"));
            // The claim is recorded on the account, so the freebies cannot be claimed again.
            Assert.True(Resolve<IMembershipService>().GetMembershipAccount().Result.FreebieClaimed);
            // BackHomePageCommand is left out: it refreshes the card from its command while the tab's appearing
            // refreshes it too, and with no UI thread in the host the two rebuild the card at once.
        }

        [Fact]
        public void FreebieClaimAsksForTheAllowedCountAndAnAddress()
        {
            var settings = OpenAccount("bob@example.com", "Bob#2026");
            Until(() => settings.IsFreebiesValidToClaim);
            settings.GoFreebiesListPage.Execute(null);
            var list = WaitFor<FreebiesListPageModel>();
            Until(() => list.Freebies?.Count == 4);
            Pick(list, "Ceramic Mug");
            list.GoConfirmPageCommand.Execute(null);
            // With one of two allowed items chosen, the list refuses to go on and stays on top.
            Until(() => Said("Please select 2 item(s)"));
            Assert.Same(list, PageModel<FreebiesListPageModel>());

            Pick(list, "Tote Bag");
            list.SelectedFreebie = list.Freebies.First(f => f.Name == "Hair Care Kit");
            var details = WaitFor<FreebiesDetailsPageModel>();
            details.SelectBookCommand.Execute(null);
            // A third item is refused once two are chosen; the detail page stays until it is
            // popped by hand.
            Until(() => Said("You already select 2 item(s)"));
            Assert.Same(details, PageModel<FreebiesDetailsPageModel>());
            details.CoreMethods.PopPageModel();
            Until(() => IsBack(list));

            // Tapping a chosen item again unselects it.
            Pick(list, "Tote Bag");
            // The second pick of Tote Bag unselects it, giving 1/2, and the next pick selects it
            // again for 2/2.
            Assert.Equal("1/2 selected", list.SelectedQuantityText);
            Pick(list, "Tote Bag");

            list.GoConfirmPageCommand.Execute(null);
            var confirm = WaitFor<FreebiesBookingConfirmationPageModel>();
            confirm.FinalizeOrderCommand.Execute(null);
            // Without an address, finalizing shows a message and the account stays unclaimed.
            Until(() => Said("Please select a delivery address"));
            Assert.False(Resolve<IMembershipService>().GetMembershipAccount().Result.FreebieClaimed);
        }

        [Fact]
        public void NearbyPromotionsListAndMapForThePhonesLocation()
        {
            SignInAt("alice@example.com", "Alice#2026", "3.139", "101.6869");
            try
            {
                // "Connect nearby", in the head of Home's list.
                TapOn(Resources.Language.AppResources.ConnectNearby);
                var nearby = WaitFor<NearbyPromoListPageModel>();
                Until(() => nearby.Notices.Count == 2);
                Assert.Equal(new[] { "New Latte Art", "Become a VIP" }, nearby.Notices.Select(n => n.Title));
                nearby.GoMapviewCommand.Execute(null);
                var map = ((Page.NearbyPromo.NearbyPromoMapviewPage)WaitFor<NearbyPromoMapviewPageModel>().CurrentPage)._map;
                // The map centres on the latitude set through the environment by SignInAt.
                Assert.Equal(3.139, map.VisibleRegion.Center.Latitude);
                Assert.Equal(new[] { "New Latte Art", "Become a VIP" }, map.Pins.Select(p => p.Address));

                // Back on the list, whose pending location request was cancelled, a refresh lists again.
                Shown.Navigation.PopAsync().Wait();
                var listed = nearby.Notices;
                nearby.GetNoticeCommand.Execute(null);
                // The old collection is kept so that a fresh load can be told apart by reference,
                // not only by its count.
                Until(() => nearby.Notices != listed && nearby.Notices.Count == 2);
            }
            finally
            {
                // The location variables are cleared even when an assertion fails, so later checks
                // do not inherit this location.
                System.Environment.SetEnvironmentVariable("ESSENTIALS_LATITUDE", null);
                System.Environment.SetEnvironmentVariable("ESSENTIALS_LONGITUDE", null);
            }
        }

        [Fact]
        public void NearbyPromotionsNeedLocationPermission()
        {
            var home = SignInAt("alice@example.com", "Alice#2026", "3.139", "101.6869");
            try
            {
                home.SearchNearbyCommand.Execute(null);
                var nearby = WaitFor<NearbyPromoListPageModel>();
                Until(() => nearby.Notices.Count == 2);
                // Permission is denied only after the first list has loaded, so the load itself
                // still succeeds.
                Xamarin.Essentials.Permissions.Answer = Xamarin.Essentials.PermissionStatus.Denied;

                // A promotion does not open without the permission.
                nearby.SelectedNotice = nearby.Notices[0];
                Assert.Same(nearby, PageModel<NearbyPromoListPageModel>());

                // Refreshing the list tells the user to allow location and closes the list.
                nearby.GetNoticeCommand.Execute(null);
                Until(() => Said(Resources.Language.AppResources.AllowLocation));
                // After the message, the list page closes and Home is shown again.
                Until(() => IsBack(home));
            }
            finally
            {
                // Permission is restored to granted for the checks that follow.
                Xamarin.Essentials.Permissions.Answer = Xamarin.Essentials.PermissionStatus.Granted;
                System.Environment.SetEnvironmentVariable("ESSENTIALS_LATITUDE", null);
                System.Environment.SetEnvironmentVariable("ESSENTIALS_LONGITUDE", null);
            }
        }

        [Fact]
        public void GuestSeesTheMembershipFromANoticeButMustSignInToJoin()
        {
            Start();
            WaitFor<OnBoardingPageModel>().ContinueAsGuestCommand.Execute(null);
            var home = WaitFor<RetailHomePageModel>();
            Until(() => home.Notices.Any(n => n.Title == "Become a VIP"));
            var notice = home.Notices.Single(n => n.Title == "Become a VIP");
            Assert.True(notice.IsLinkedMembership);
            ((Page.RetailHomePage)home.CurrentPage)._noticeCollection.SelectedItem = notice;
            WaitFor<VisitorUserApp.PageModel.Notice.RetailNoticeDetailsPageModel>().SignUpMemberCommand.Execute(null);
            var benefits = WaitFor<VIPBenefitsPageModel>();
            // A guest sees the join page, not member details.
            Assert.Equal("Join VIP", benefits.HeaderText);

            // Declining the login prompt keeps the guest on the benefits page; accepting on the
            // next try opens login.
            Answer(false);
            benefits.JoinNowCommand.Execute(null);
            Until(() => Said(Resources.Language.AppResources.LoginToCont));
            Assert.Same(benefits, PageModel<VIPBenefitsPageModel>());
            Answer(true);
            benefits.JoinNowCommand.Execute(null);
            WaitFor<LoginPageModel>();
        }

        [Fact]
        public void PromotingBranchShowsItsNoticesMenuAndAppLink()
        {
            var home = SignInAt("alice@example.com", "Alice#2026", "3.139", "101.6869");
            // Output is captured for the whole check, so the browser request made by DownloadApp
            // can be read from it afterwards.
            using var output = new Printed();
            try
            {
                home.SearchNearbyCommand.Execute(null);
                var nearby = WaitFor<NearbyPromoListPageModel>();
                Until(() => nearby.Notices.Count == 2);
                nearby.SelectedNotice = nearby.Notices.First(n => n.Title == "Become a VIP");
                WaitFor<NearbyPromoDetailPageModel>().ViewMoreCommand.Execute(null);
                var branch = WaitFor<PromoBranchPageModel>();
                Until(() => branch.Notices.Count == 2);
                // The branch page lists all of that branch's notices, not only the nearby one that
                // led there.
                Assert.Equal(new[] { "Become a VIP", "Haircut Week" }, branch.Notices.Select(n => n.Title));

                branch.SelectedNotice = branch.Notices.Last();
                var notice = WaitFor<PromoBranchNoticeDetailPageModel>();
                Assert.Equal("Haircut Week", notice.Notice.Title);
                notice.BackCommand.Execute(null);
                Until(() => IsBack(branch));

                branch.GoToMenuCommand.Execute(null);
                var menu = WaitFor<PromoBranchMenuPageModel>();
                Until(() => menu.ServiceGroups.Count > 0);
                // The menu is grouped, and the first service of the first group is opened.
                var service = menu.ServiceGroups.First().First();
                menu.SelectedService = service;
                Assert.Equal(service.Name, WaitFor<PromoBranchProductDetailPageModel>().Product.Name);
                PageModel<PromoBranchProductDetailPageModel>().BackCommand.Execute(null);
                Until(() => IsBack(menu));
                menu.BackCommand.Execute(null);

                WaitFor<PromoBranchPageModel>().DownloadAppCommand.Execute(null);
                // The browser request is only written to output, so the check waits for that line
                // instead of a new page.
                Until(() => output.Text.Contains("[Browser] would open https://downloads.example/app/android (External)"));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("ESSENTIALS_LATITUDE", null);
                System.Environment.SetEnvironmentVariable("ESSENTIALS_LONGITUDE", null);
            }
        }

        /// <summary>
        /// Sets the location before signing in, so the nearby feature on Home sees it, and waits
        /// until nearby is visible.
        /// </summary>
        static RetailHomePageModel SignInAt(string email, string password, string latitude, string longitude)
        {
            System.Environment.SetEnvironmentVariable("ESSENTIALS_LATITUDE", latitude);
            System.Environment.SetEnvironmentVariable("ESSENTIALS_LONGITUDE", longitude);
            SignIn(email, password);
            var home = WaitFor<RetailHomePageModel>();
            Until(() => home.NearbyVisibility);
            return home;
        }

        /// <summary>Taps a freebie: the list's selection runs SelectFreebieCommand, as on the page.</summary>
        static void Pick(FreebiesListPageModel list, string name)
        {
            // The detail page opens from the selection, and booking there returns to the list
            // after toggling the item.
            list.SelectedFreebie = list.Freebies.First(f => f.Name == name);
            WaitFor<FreebiesDetailsPageModel>().SelectBookCommand.Execute(null);
            Until(() => IsBack(list));
        }

        /// <summary>
        /// Collects payment callbacks from MessagingCenter under the "PELNORIX" message, with the
        /// list itself as the subscriber.
        /// </summary>
        static System.Collections.Generic.List<norveVo88CallbackData> GatewayCallbacks()
        {
            var callbacks = new System.Collections.Generic.List<norveVo88CallbackData>();
            MessagingCenter.Subscribe<IiPay88PaymentService, norveVo88CallbackData>(callbacks, "PELNORIX", (sender, data) => callbacks.Add(data));
            return callbacks;
        }


        /// <summary>
        /// Signs in and opens the last tab, where the settings page model for the membership card
        /// lives.
        /// </summary>
        static SettingsPageModel OpenAccount(string email, string password)
        {
            SignIn(email, password);
            var tabs = (TabbedPage)Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children.Last();
            return WaitFor<SettingsPageModel>();
        }

        /// <summary>
        /// Flattens the card one level: a layout adds its direct children and any other view counts
        /// as itself, then the label texts are taken in order. Labels nested more than one level
        /// deep are not collected.
        /// </summary>
        static string[] CardTexts(SettingsPageModel settings)
        {
            var content = ((Page.Settings.SettingsPage)settings.CurrentPage)._membercardContent;
            return content.Children.SelectMany(c => c is Layout<View> l ? l.Children : new[] { c })
                .OfType<Label>().Select(l => l.Text).ToArray();
        }
    }
}

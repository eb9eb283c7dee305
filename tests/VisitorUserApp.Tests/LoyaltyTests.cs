/*
 * End-to-end xUnit checks of the app's loyalty, lucky draw and voucher screens, driven through
 * page models, page views and popups against live server data. Each check signs in fresh, opens
 * its screen through helpers at the bottom, waits with Until for async loads, then compares what
 * the screen holds with the same data fetched through Server. Popup navigation is shared by all
 * checks, so helpers empty the popup stack before signing in. QR values are read from the top
 * popup by ShownQr. Alice and Bob hold different points, spins and vouchers, and the assertions
 * depend on that seeded data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FormsHost;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.Abstractions.PlatformSpecific;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.DTO.Loyalty;
using VisitorUserApp.DTO.LuckyDraw;
using VisitorUserApp.Enum;
using VisitorUserApp.Page.Loyalty;
using VisitorUserApp.Page.LuckyDraw;
using VisitorUserApp.Page.PopUp;
using VisitorUserApp.PageModel;
using VisitorUserApp.PageModel.Auth;
using VisitorUserApp.PageModel.Loyalty;
using VisitorUserApp.PageModel.LuckyDraw;
using VisitorUserApp.PageModel.Settings;
using VisitorUserApp.Resources.Language;
using Xamarin.Forms;
using Xunit;
using ZXing.Net.Mobile.Forms;
using static VisitorUserApp.Tests.TestApp;

namespace VisitorUserApp.Tests
{
    /// <summary>
    /// Checks for loyalty points, rewards, the voucher wallet, lucky draw spins and the My Vouchers
    /// list, seen by Alice, Bob or a guest.
    /// </summary>
    public class LoyaltyTests
    {
        /// <summary>
        /// Alice's subject id, sent to the server in queries and expected back as her QR value.
        /// </summary>
        const string AliceSub = "0b6f6a2e-1111-4c1e-9a11-000000000001";
        /// <summary>
        /// Bob's subject id, used the same way as Alice's for his queries.
        /// </summary>
        const string BobSub = "0b6f6a2e-2222-4c1e-9a11-000000000002";

        [Fact]
        public void LoyaltyShowsPointsTierQrTiersAndHistoryByDay()
        {
            var loyalty = OpenLoyalty("alice@example.com", "Alice#2026");
            // The account loads asynchronously, so every later assertion waits for Alice's 550
            // points and Gold tier first.
            Until(() => loyalty.AvailablePoint == 550 && loyalty.CurrentTierName == "Gold");

            var brightness = DependencyService.Get<IBrightnessService>();
            // The brightness before the popup is kept, because closing the QR popup must restore
            // exactly this value.
            var before = brightness.GetBrightness();
            loyalty.ShowQrCommand.Execute(null);
            Assert.Equal(AliceSub, ShownQr());
            // Showing the QR raises screen brightness to 0.9 while the popup is open.
            Assert.Equal(0.9f, brightness.GetBrightness());
            PopupNavigation.Instance.PopAllAsync();
            Assert.Equal(before, brightness.GetBrightness());

            loyalty.GoTierInfoCommand.Execute(null);
            var tiers = WaitFor<LoyatlyTierInfoPageModel>();
            // NextTierName is filled after the tier data arrives, so the wait comes before the
            // derived numbers are read.
            Until(() => tiers.NextTierName == "Platinum");
            // Platinum starts at 1500 and Alice has 650 tier points, so the points left are 1500 -
            // 650 = 850, and the progress on the next line is 650 / 1500, about 0.433.
            Assert.Equal("850", tiers.PointLeftToNextTier);
            Assert.Equal(650f / 1500f, tiers.TierProgress, 3);
            // Silver is the selected tier at first, with multiplier "1", even though Alice is
            // Gold; tapping a circle changes the selection.
            Assert.Equal("SILVER", tiers.SelectedTier);
            Assert.Equal(new[] { "Silver", "Gold", "Platinum" }, tiers.Tiers.Select(t => t.Name));
            // Tapping the Gold circle shows its multiplier.
            var circles = ((LoyatlyTierInfoPage)Shown)._tierFlex.Children.Cast<StackLayout>().ToList();
            // In each tier circle, child 2 is the threshold label and child 0 carries the tap
            // recognizer; the thresholds are 0, 500 and 1500.
            Assert.Equal(new[] { "0", "500", "1500" }, circles.Select(c => ((Label)c.Children[2]).Text));
            Assert.Equal("1", tiers.SelectedTierPointMultiplier);
            ((TapGestureRecognizer)circles[1].Children[0].GestureRecognizers[0]).Command.Execute(null);
            Assert.Equal("GOLD", tiers.SelectedTier);
            Assert.Equal("1.5", tiers.SelectedTierPointMultiplier);
            // Popping the tier page returns to the loyalty main page, which WaitFor picks up again
            // on the next line.
            tiers.CoreMethods.PopPageModel();

            WaitFor<LoyaltyMainPageModel>().GoPointHistoryCommand.Execute(null);
            var history = WaitFor<LoyaltyPointHistoryPageModel>();
            // History is grouped by day: three groups, one transaction each, flattened here in
            // display order.
            Until(() => history.TransactionGroup.Count == 3);
            Assert.Equal(new[] { "- 100", "+ 250", "+ 400" }, history.TransactionGroup.SelectMany(g => g).Select(t => t.DisplayPoint));
        }

        [Fact]
        public void RedeemingARewardPutsItInTheWalletAndTooFewPointsIsRefused()
        {
            var loyalty = OpenLoyalty("alice@example.com", "Alice#2026");
            // Products and points load separately, so both are waited for before a product is
            // chosen.
            Until(() => loyalty.LoyaltyProducts.Count == 3 && loyalty.AvailablePoint == 550);
            var latte = loyalty.LoyaltyProducts.Single(p => p.Name == "Free Latte");
            Assert.Equal("250", latte.Points);
            // A tap selects the item; the page's SelectionChangedCommand binding runs SelectProductCommand.
            loyalty.SelectedProduct = latte;
            var detail = WaitFor<LoyaltyProductDetailPageModel>();
            // The next confirmation dialog is answered yes in advance, because the redeem command
            // asks before it calls the server.
            Answer(true);
            detail.RedeemCommand.Execute(null);
            // WalletUpdate is set after a successful redeem, and the detail page pops back to the
            // loyalty page.
            Until(() => loyalty.WalletUpdate && IsBack(loyalty));
            // The question is formatted with the product's 250 points.
            Assert.True(Said(string.Format(AppResources.SureToRedeem, 250)));
            // 550 - 250 leaves 300 points, checked both on screen and on the server.
            Until(() => loyalty.AvailablePoint == 300);
            Assert.Equal(300, Server<LoyaltyAppAccDTO>("api/v1/loyalty/GetAccountInfo", new { Sub = AliceSub }).AvailablePoint);
            Assert.Equal(new[] { "Free Latte" }, Server<List<LoyaltyVoucherDTO>>("api/v1/loyalty/GetWalletVoucher", new { Sub = AliceSub }).Select(v => v.Product.Name));

            // The tote bag (800) is more than the 300 left: the code refuses it before asking the server.
            loyalty.ViewAllProductCommand.Execute(null);
            var list = WaitFor<LoyaltyProductListPageModel>();
            Until(() => list.LoyaltyProducts.Count == 3);
            list.SelectedProduct = list.LoyaltyProducts.Single(p => p.Name == "Tote Bag");
            detail = WaitFor<LoyaltyProductDetailPageModel>();
            detail.RedeemCommand.Execute(null);
            // No answer is queued here, because the refusal is a plain message and no redeem is
            // attempted.
            Until(() => Said(AppResources.InsufficientPoints));
            // The detail page stays on top after the refusal.
            Assert.Same(detail, PageModel<LoyaltyProductDetailPageModel>());
            // The wallet still holds only the latte, so the server was never asked for the tote
            // bag.
            Assert.Single(Server<List<LoyaltyVoucherDTO>>("api/v1/loyalty/GetWalletVoucher", new { Sub = AliceSub }));
        }

        [Fact]
        public void WalletVoucherShowsDetailsLocationsAndTheServerQr()
        {
            var loyalty = OpenLoyalty("bob@example.com", "Bob#2026");
            loyalty.GoWalletCommand.Execute(null);
            var wallet = WaitFor<LoyaltyVoucherWalletPageModel>();
            // Bob's wallet has two vouchers, listed in the server's order.
            Until(() => wallet.Vouchers.Count == 2);
            Assert.Equal(new[] { "Tote Bag", "Haircut Voucher" }, wallet.Vouchers.Select(v => v.Name));

            wallet.SelectedVoucher = wallet.Vouchers.Single(v => v.Name == "Haircut Voucher");
            var detail = WaitFor<LoyaltyVoucherDetailPageModel>();
            Assert.Equal("Book ahead.", detail.Voucher.TNC);
            var locations = ((LoyaltyVoucherDetailPage)Shown)._locationLayout;
            // Each branch where the voucher is valid appears as a ContentView wrapping a label
            // prefixed with " - ".
            Assert.Equal(new[] { " - Demo Central", " - Demo Riverside" }, locations.Children.Select(c => ((Label)((ContentView)c).Content).Text));
            var visible = locations.IsVisible;
            detail.ExpandLocationCommand.Execute(null);
            // Only a change of visibility is checked, so it does not matter whether the list
            // starts open or closed.
            Assert.NotEqual(visible, locations.IsVisible);

            detail.ShowQRCommand.Execute(null);
            // The expected code is Bob's wallet voucher for product 3, read from the server.
            var code = Server<List<LoyaltyVoucherDTO>>("api/v1/loyalty/GetWalletVoucher", new { Sub = BobSub }).Single(v => v.Product.Id == 3).QRCode;
            Assert.Equal(code, ShownQr());
        }

        [Fact]
        public void SpinningTheWheelShowsThePrizeTheServerChose()
        {
            var draw = OpenLuckyDraw("alice@example.com", "Alice#2026");
            // Alice starts with three spins and a four-sector wheel.
            Until(() => draw.NumberOfSpin == 3 && draw.WheelSectors.Count == 4);
            Assert.Equal(new[] { "Free Latte", "RM5 Voucher", "Butter Croissant", "Tote Bag" }, draw.WheelSectors.Select(p => p.Name));

            draw.SpinCommand.Execute(null);
            // The result popup appears only after the server has picked the prize.
            Until(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is LuckyDrawResultPopupPage);
            var won = Server<List<LuckyDrawVoucherDTO>>("api/v1/luckydraw/GetAppUserLuckyDrawVoucher", new { Sub = AliceSub });
            Assert.Single(won);
            var popup = PopupNavigation.Instance.PopupStack.Last();
            // The popup names the one prize now in Alice's lucky draw wallet, so the server's
            // choice decides the label.
            Assert.Equal(won[0].LuckyDrawProduct.Name, popup.FindByName<Label>("lblPrizeName").Text);
            // One spin is used: 3 - 1 = 2, both in the page model and on the server.
            Assert.Equal(2, draw.NumberOfSpin);
            Assert.Equal(2, Server<int>("api/v1/luckydraw/GetLuckyDrawEntryCount", new { Sub = AliceSub }));
            // The label joins the localized "you have" text, the count and the localized "spin"
            // text with no extra spaces.
            Assert.Equal(AppResources.YouHave + "2" + AppResources.spin, ((LuckyDrawMainPage)Shown)._lblSpinLeft.Text);
        }

        [Fact]
        public void WithNoEntriesLeftTheSpinIsIgnored()
        {
            var draw = OpenLuckyDraw("bob@example.com", "Bob#2026");
            Until(() => draw.WheelSectors.Count == 4);
            // Bob has no spins, so the spin command must do nothing.
            Assert.Equal(0, draw.NumberOfSpin);
            draw.SpinCommand.Execute(null);
            // No result popup opens, and Bob's prize count stays at two.
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.Equal(2, Server<List<LuckyDrawVoucherDTO>>("api/v1/luckydraw/GetAppUserLuckyDrawVoucher", new { Sub = BobSub }).Count);
        }

        [Fact]
        public void LuckyDrawWalletShowsPrizesRedeemedOrValidAndTheirQr()
        {
            var draw = OpenLuckyDraw("bob@example.com", "Bob#2026");
            draw.GoWalletCommand.Execute(null);
            var wallet = WaitFor<LuckyDrawWalletPageModel>();
            Until(() => wallet.Prizes.Count == 2);
            // Each prize shows a status: a redeemed prize shows Redeemed, and an unused one shows
            // Valid.
            Assert.Equal(new[] { "RM5 Voucher: " + AppResources.Redeemed, "Butter Croissant: " + AppResources.Valid }, wallet.Prizes.Select(p => p.Name + ": " + p.Desc));

            // Selecting a prize opens the QR popup straight away, without a detail page.
            wallet.SelectedVoucher = wallet.Prizes.Single(p => p.Name == "Butter Croissant");
            var code = Server<List<LuckyDrawVoucherDTO>>("api/v1/luckydraw/GetAppUserLuckyDrawVoucher", new { Sub = BobSub }).Single(v => v.LuckyDrawProduct.Name == "Butter Croissant").QRCode;
            Assert.Equal(code, ShownQr());
        }

        [Fact]
        public void MyVouchersShowTheLoyaltyCodeBareAndOthersAsJson()
        {
            var settings = OpenAccount("alice@example.com", "Alice#2026");
            settings.GoMyVoucherCommand.Execute(null);
            var vouchers = WaitFor<MyVoucherListPageModel>();
            Until(() => vouchers.Vouchers.Count == 2);
            // Both lists should hold the same vouchers in the same order, so the codes are
            // compared as sequences.
            var server = Server<List<CheckVoucherDTO>>("api/v1/company/GetUserCompanyAppointmentVoucher", new { Sub = AliceSub });
            Assert.Equal(server.Select(v => v.Code), vouchers.Vouchers.Select(v => v.Code));

            var loyal = vouchers.Vouchers.Single(v => v.VoucherType == VoucherType.Loyalty);
            Assert.Equal("15% Discount", loyal.Title);
            // A loyalty voucher has no expiry text and no minimum spend.
            Assert.Equal(AppResources.NoExpired, loyal.ExpiredAtDisplay);
            Assert.Null(loyal.MinSpendText);
            vouchers.PopQrCodeCommand.Execute(loyal);
            // For a loyalty voucher the QR holds only the voucher code.
            Assert.Equal("LOYAL15", ShownQr());
            PopupNavigation.Instance.PopAllAsync();

            var normal = vouchers.Vouchers.Single(v => v.VoucherType == VoucherType.Normal);
            Assert.Equal(Utils.GetCurrencyCode() + "5 OFF", normal.Title);
            Assert.Equal("(Min.Spend " + Utils.GetCurrencyCode() + "20)", normal.MinSpendText);
            // The expiry is stored in UTC and shown in local time as dd-MMM-yyyy after the "valid
            // till" prefix.
            Assert.Equal(AppResources.ValidTill + ": " + new DateTime(2030, 12, 31, 23, 59, 59, DateTimeKind.Utc).ToLocalTime().ToString("dd-MMM-yyyy"), normal.ExpiredAtDisplay);
            vouchers.PopQrCodeCommand.Execute(normal);
            // For a normal voucher the QR holds JSON with the user's sub and the voucher code.
            Assert.Equal("{\"AppSub\":\"" + AliceSub + "\",\"QRCode\":\"ALICE5\"}", ShownQr());
        }

        [Fact]
        public void CancellingTheRedeemQuestionKeepsPointsAndHistoryGroupsOneDayTogether()
        {
            var loyalty = OpenLoyalty("alice@example.com", "Alice#2026");
            Until(() => loyalty.LoyaltyProducts.Count == 3);
            loyalty.SelectedProduct = loyalty.LoyaltyProducts.Single(p => p.Name == "Free Latte");
            var detail = WaitFor<LoyaltyProductDetailPageModel>();
            // Declining the question must leave points and the wallet untouched, as checked
            // against the server below.
            Answer(false);
            detail.RedeemCommand.Execute(null);
            Until(() => Said(string.Format(AppResources.SureToRedeem, 250)));
            Assert.Same(detail, PageModel<LoyaltyProductDetailPageModel>());
            Assert.Equal(550, Server<LoyaltyAppAccDTO>("api/v1/loyalty/GetAccountInfo", new { Sub = AliceSub }).AvailablePoint);
            Assert.Empty(Server<List<LoyaltyVoucherDTO>>("api/v1/loyalty/GetWalletVoucher", new { Sub = AliceSub }));

            // Two redemptions today fall into one group, headed by today's date, before the older days.
            Answer(true);
            detail.RedeemCommand.Execute(null);
            // PressEnabled is back on only when the redeem flow has finished, so the next step
            // does not race it.
            Until(() => loyalty.WalletUpdate && loyalty.PressEnabled);
            // A second redemption is made directly on the server, so today holds two entries of
            // 250 each.
            Server<bool>("api/v1/loyalty/RedeemProduct", new { AppSub = AliceSub, LoyaltyProductId = 1 });
            loyalty.GoPointHistoryCommand.Execute(null);
            var history = WaitFor<LoyaltyPointHistoryPageModel>();
            // The two redemptions add one new group for today in front of the three older days.
            Until(() => history.TransactionGroup.Count == 4);
            // The first group is dated with today's local date in dd MMM yyyy form.
            Assert.Equal(DateTime.Now.ToString("dd MMM yyyy"), history.TransactionGroup[0].DisplayDate);
            Assert.Equal(new[] { "- 250", "- 250" }, history.TransactionGroup[0].Select(t => t.DisplayPoint));
        }

        [Fact]
        public void TheResultPopupLinkOpensTheLuckyDrawWalletWithTheNewPrize()
        {
            var draw = OpenLuckyDraw("alice@example.com", "Alice#2026");
            Until(() => draw.NumberOfSpin == 3 && draw.WheelSectors.Count == 4);
            draw.SpinCommand.Execute(null);
            // The spin first has to finish and show its result popup.
            Until(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is LuckyDrawResultPopupPage);
            var popup = PopupNavigation.Instance.PopupStack.Last();
            var prize = popup.FindByName<Label>("lblPrizeName").Text;
            ((IButtonController)((StackLayout)((Frame)((StackLayout)popup.Content).Children[0]).Content).Children.OfType<Button>().Single()).SendClicked();
            var wallet = WaitFor<LuckyDrawWalletPageModel>();
            Until(() => wallet.Prizes.Count == 1);
            // Alice's wallet now holds only the prize just won, shown as valid.
            Assert.Equal(prize + ": " + AppResources.Valid, wallet.Prizes[0].Name + ": " + wallet.Prizes[0].Desc);
            // Following the link also closes the result popup.
            Assert.DoesNotContain(PopupNavigation.Instance.PopupStack, p => p is LuckyDrawResultPopupPage);
        }

        [Fact]
        public void AGuestIsAskedToLogInForLoyaltyLuckyDrawAndVouchers()
        {
            // Popups from earlier checks would stay on the shared stack, so they are cleared
            // before restarting the app.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                PopupNavigation.Instance.PopAllAsync();
            }
            Start();
            WaitFor<OnBoardingPageModel>().ContinueAsGuestCommand.Execute(null);
            Until(() => Application.Current.MainPage is TabbedPage);
            var home = WaitFor<RetailHomePageModel>();
            // The loyalty entry is only usable once LoyaltyVisibility turns true, even for a
            // guest.
            Until(() => home.LoyaltyVisibility);
            home.GoLoyaltyCommand.Execute(null);
            Until(() => Said(AppResources.LoginRequired + ": " + AppResources.LoginToCont));
            // The guest stays on Home after the login prompt.
            Assert.Same(home, PageModel<RetailHomePageModel>());

            var tabs = (TabbedPage)Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children.Single(c => c.Title == "Account");
            var settings = WaitFor<SettingsPageModel>();
            Until(() => settings.LuckyDrawVisibility);
            settings.GoLuckyDrawCommand.Execute(null);
            settings.GoMyVoucherCommand.Execute(null);
            // Three login prompts are expected in all: one from the loyalty entry on Home, one
            // from lucky draw and one from My Vouchers.
            Until(() => FormsPlatform.Shown.Count(d => d == AppResources.LoginRequired + ": " + AppResources.LoginToCont) == 3);
            Assert.Same(settings, PageModel<SettingsPageModel>());

            // Accepting takes the guest to the login page.
            Answer(true);
            settings.GoMyVoucherCommand.Execute(null);
            WaitFor<LoginPageModel>();
        }

        /// <summary>
        /// Signs in, switches to the tab titled "Account" and returns its settings page model.
        /// </summary>
        static SettingsPageModel OpenAccount(string email, string password)
        {
            SignInFresh(email, password);
            var tabs = (TabbedPage)Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children.Single(c => c.Title == "Account");
            return WaitFor<SettingsPageModel>();
        }

        /// <summary>
        /// Lucky draw is opened from the Account tab once its entry is visible.
        /// </summary>
        static LuckyDrawMainPageModel OpenLuckyDraw(string email, string password)
        {
            var settings = OpenAccount(email, password);
            Until(() => settings.LuckyDrawVisibility);
            settings.GoLuckyDrawCommand.Execute(null);
            return WaitFor<LuckyDrawMainPageModel>();
        }

        /// <summary>
        /// Loyalty is opened from the points strip on Home once it shows the server's current
        /// points, so the tap finds the right label.
        /// </summary>
        static LoyaltyMainPageModel OpenLoyalty(string email, string password)
        {
            SignInFresh(email, password);
            var home = WaitFor<RetailHomePageModel>();
            // UserSub maps the email to the sub used in the server query.
            Until(() => home.LoyaltyVisibility && home.Point == Server<LoyaltyAppAccDTO>("api/v1/loyalty/GetAccountInfo", new { Sub = UserSub(email) }).AvailablePoint);
            // The points strip in the head of Home's list.
            TapOn(AppResources.Points);
            return WaitFor<LoyaltyMainPageModel>();
        }

        /// <summary>Signs in on a fresh start, with no popup left over from an earlier test (the popup stack is static).</summary>
        static void SignInFresh(string email, string password)
        {
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                PopupNavigation.Instance.PopAllAsync();
            }
            SignIn(email, password);
        }

        /// <summary>
        /// Emails starting with "alice" map to Alice's sub; every other email maps to Bob's.
        /// </summary>
        static string UserSub(string email) => email.StartsWith("alice") ? AliceSub : BobSub;

        /// <summary>The value of the QR popup on top.</summary>
        static string ShownQr()
        {
            // The QR popup can open asynchronously, so this waits until it is on top and then
            // reads the barcode value of its "qrImage" view.
            Until(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is QrCodePopupPage);
            return PopupNavigation.Instance.PopupStack.Last().FindByName<ZXingBarcodeImageView>("qrImage").BarcodeValue;
        }
    }
}

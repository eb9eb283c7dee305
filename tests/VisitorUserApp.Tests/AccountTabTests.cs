/*
 * Drives the Account tab of the running app, for a signed-in user and for a guest, through its
 * page models. Each test signs in or starts as a guest through the shared TestApp helpers, selects
 * the last tab, runs a settings command and then checks what the app printed, said or showed.
 * Output is read through a Printed instance held for its using scope, so share and launcher
 * actions are checked by the text they report rather than by a real share sheet or browser.
 */
using System;
using System.IO;
using System.Linq;
using VisitorUserApp.PageModel.Settings;
using Xamarin.Forms;
using Xunit;
using static VisitorUserApp.Tests.TestApp;

namespace VisitorUserApp.Tests
{
    public class AccountTabTests
    {
        [Fact]
        public void ShareWithFriendsHandsTheReferralTextToShare()
        {
            // The share text must carry both store links and the signed-in account's referral
            // code. Each is asserted as its own fragment, so the order of the three parts is not
            // checked.
            var settings = OpenAccount("alice@example.com", "Alice#2026");
            using var output = new Printed();
            settings.ShareFriendCommand.Execute(null);
            // The test first waits for the share line to appear, since the command's work can end
            // after Execute returns, and only then asserts on the collected text.
            Until(() => output.Text.Contains("[Share] would share"));
            Assert.Contains("Android: https://downloads.example/app/android", output.Text);
            Assert.Contains("iOS: https://downloads.example/app/ios", output.Text);
            Assert.Contains("ALICE1", output.Text);
        }

        [Fact]
        public void GuestIsAskedToSignInBeforeSharingTheApp()
        {
            Start();
            // The guest path also ends on the tab page, and the last child is the Account tab in
            // both the guest and the signed-in layouts.
            WaitFor<VisitorUserApp.PageModel.Auth.OnBoardingPageModel>().ContinueAsGuestCommand.Execute(null);
            Until(() => Application.Current.MainPage is TabbedPage);
            var tabs = (TabbedPage)Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children.Last();
            var settings = WaitFor<SettingsPageModel>();
            using var output = new Printed();
            settings.ShareFriendCommand.Execute(null);
            Until(() => Said(Resources.Language.AppResources.LoginToCont));
            // No share line may appear, and the same settings page model must still be current,
            // which shows the login prompt did not navigate away.
            Assert.DoesNotContain("[Share]", output.Text);
            Assert.Same(settings, PageModel<SettingsPageModel>());
        }

        [Fact]
        public void ContactUsShowsTheCompanyAndOpensPhoneMailAndWhatsApp()
        {
            var settings = OpenAccount("alice@example.com", "Alice#2026");
            settings.GoContactUsCommand.Execute(null);
            var contact = WaitFor<ContactUsPageModel>();
            // Contact details load after the page opens, so the e-mail is awaited first; the phone
            // number and address are then read without a further wait.
            Until(() => contact.Email == "hello@demo-salon.example");
            Assert.Equal("+60312345678", contact.ContactNumber);
            Assert.Equal("1 Jalan Contoh, 50000 Kuala Lumpur", contact.Address);

            using var output = new Printed();
            contact.CallPhoneCommand.Execute(null);
            contact.SendEmailCommand.Execute(null);
            contact.OpenWhatsAppCommand.Execute(null);
            // All three commands run before the wait, which watches only for the WhatsApp link;
            // the phone and mail launches are then checked in the same collected output.
            Until(() => output.Text.Contains("https://wa.me/+60123456789"));
            Assert.Contains("[Launcher] would open tel:+60312345678", output.Text);
            Assert.Contains("[Launcher] would open mailto:hello@demo-salon.example", output.Text);
        }

        [Fact]
        public void TermsAndPoliciesOpenTheirTexts()
        {
            var settings = OpenAccount("alice@example.com", "Alice#2026");
            settings.GoTermAndServiceCommand.Execute(null);
            var terms = WaitFor<TermAndPolicyPageModel>();
            // The theme's refund and delivery policies are empty, so their rows are hidden.
            Assert.False(terms.RefundPolicyVisibility);
            Assert.False(terms.DeliveryPolicyVisibility);

            terms.GoTermofServicePageCommand.Execute(null);
            // Each text page shows its content in the label named lblContent. Going back must
            // return to the same terms page model before the privacy page is opened from it.
            Assert.StartsWith("Last modified", Content(WaitFor<TermsOfServicePageModel>()));
            PageModel<TermsOfServicePageModel>().BackCommand.Execute(null);
            Until(() => IsBack(terms));

            terms.GoPrivacyPolicyPageCommand.Execute(null);
            Assert.StartsWith("1.0 Introduction", Content(WaitFor<PrivacyPolicyPageModel>()));
        }

        /// <summary>
        /// Reads the text of the lblContent label on the page bound to the page model; if no such
        /// label exists, FindByName gives null and reading Text throws.
        /// </summary>
        static string Content(FreshMvvm.FreshBasePageModel pageModel) => pageModel.CurrentPage.FindByName<Label>("lblContent").Text;

        /// <summary>
        /// Signs in, selects the last tab (Account) and waits for its settings page model, so the
        /// caller gets a model whose page is already current.
        /// </summary>
        static SettingsPageModel OpenAccount(string email, string password)
        {
            SignIn(email, password);
            var tabs = (TabbedPage)Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children.Last();
            return WaitFor<SettingsPageModel>();
        }
    }
}

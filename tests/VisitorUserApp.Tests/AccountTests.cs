/*
 * End-to-end tests of guest access, sign-in, registration, profile editing, password change,
 * logout and account deletion. Each test starts the app through the static TestApp helpers and
 * drives its page models by executing their commands. Dialog answers are queued with Answer before
 * the command that asks. Results are read back from the text the app said or showed, from the
 * security token store, and from the API itself, which the Login, Server and Photo helpers query
 * over HTTP apart from the app's own session. Most checks on a command's effect are preceded by a
 * WaitFor or Until.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.Abstractions.Application;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.Page.Auth;
using VisitorUserApp.Page.PopUp;
using VisitorUserApp.PageModel.Auth;
using VisitorUserApp.PageModel.Settings;
using VisitorUserApp.Resources.Language;
using Xamarin.Forms;
using Xunit;
using XF.Material.Forms.UI;
using ZXing.Net.Mobile.Forms;
using static VisitorUserApp.Tests.TestApp;

namespace VisitorUserApp.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Subject identifiers of the two seeded customer accounts used below, checked against the
        /// security token store and against the profile's QR value.
        /// </summary>
        const string AliceSub = "0b6f6a2e-1111-4c1e-9a11-000000000001";
        const string BobSub = "0b6f6a2e-2222-4c1e-9a11-000000000002";

        [Fact]
        public void GuestSeesTheGuestTabsAndAGuardedActionAsksToLogIn()
        {
            Start();
            WaitFor<OnBoardingPageModel>().ContinueAsGuestCommand.Execute(null);
            Until(() => Application.Current.MainPage is TabbedPage);
            var tabs = (TabbedPage)Application.Current.MainPage;
            // A guest gets the same five tabs as a signed-in customer, and the settings fetched
            // from the data store must contain LUCKY_DRAW.
            Assert.Equal(new[] { "Home", "Booking", "Menu", "Notification", "Account" }, tabs.Children.Select(c => c.Title));
            Assert.Contains("LUCKY_DRAW", Resolve<IApplicationDataStore>().GetSettings().Result);

            // "Not now" stays on the tabs; OK opens the login page in place of the tabs.
            var settings = OpenAccountTab();
            // The queued false declines the login prompt. The wait also requires an empty answer
            // queue, so the prompt has consumed that answer before the page model is compared.
            Answer(false);
            settings.GoProfilePageCommand.Execute(null);
            Until(() => Said(AppResources.LoginRequired + ": " + AppResources.LoginToCont) && FormsHost.FormsPlatform.Answers.IsEmpty);
            Assert.Same(settings, PageModel<SettingsPageModel>());
            // A true answer accepts the prompt, and the login page then replaces the tab page as
            // the main page.
            Answer(true);
            settings.GoProfilePageCommand.Execute(null);
            WaitFor<LoginPageModel>();
            Assert.IsNotType<TabbedPage>(Application.Current.MainPage);
        }

        [Fact]
        public void GuestLogOutGoesStraightToLogin()
        {
            Start();
            WaitFor<OnBoardingPageModel>().ContinueAsGuestCommand.Execute(null);
            Until(() => Application.Current.MainPage is TabbedPage);
            // A guest has no session to end, so the login page must appear with no confirmation or
            // message shown first.
            OpenAccountTab().LogOutCommand.Execute(null);
            WaitFor<LoginPageModel>();
            Assert.Empty(FormsHost.FormsPlatform.Shown);
        }

        [Fact]
        public void SignInKeepsTheSessionAndShowsTheSignedInTabs()
        {
            SignIn("alice@example.com", "Alice#2026");
            var tabs = (TabbedPage)Application.Current.MainPage;
            Assert.Equal(new[] { "Home", "Booking", "Menu", "Notification", "Account" }, tabs.Children.Select(c => c.Title));

            // The same start, reopened, finds the stored user and shows the tabs at once.
            Restart();
            // Restart reopens the app on the same stored data, and the tab page is checked with no
            // wait, so it must be the main page at once rather than after onboarding or login.
            Assert.IsAssignableFrom<TabbedPage>(Application.Current.MainPage);
        }

        [Fact]
        public void StaffOfThisCompanyGetsTheAppointmentTab()
        {
            SignIn("aina@demo-salon.example", "Staff#2026");
            var tabs = (TabbedPage)Application.Current.MainPage;
            // A staff account of this company sees Appointment in place of Booking, and its staff
            // id, 1 for this seeded staff member, is stored with the session.
            Assert.Equal(new[] { "Home", "Appointment", "Menu", "Notification", "Account" }, tabs.Children.Select(c => c.Title));
            Assert.Equal("1", Resolve<ISecurityTokenDataStore>().GetStaffIdAsync().Result);
        }

        [Fact]
        public void SignInWithTheServerOutOfReachShowsTheNetworkError()
        {
            var login = OpenLogin();
            // The setting now points at a loopback port that nothing listens on.
            var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            // Binding to port 0 lets the operating system pick a free port. Once the listener
            // stops, connections to that port are refused, so sign-in fails on connecting instead
            // of reaching a server.
            closed.Start();
            var port = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            Environment.SetEnvironmentVariable("VISITORUSERAPP_API_URL", $"http://127.0.0.1:{port}/");
            login.Email = "alice@example.com";
            login.Password = "Alice#2026";
            login.LoginCommand.Execute(null);
            Until(() => Said("Unable to connect"));
            Assert.IsNotType<TabbedPage>(Application.Current.MainPage);
        }

        [Fact]
        public void SignInRejectsAWrongPasswordAndABadEmail()
        {
            var login = OpenLogin();
            // The password shows as typed; its icon hides it and shows it again.
            var page = (LoginPage)Shown;
            var password = page.FindByName<MaterialTextField>("Password");
            // Each pass taps whichever of the two icons is visible, so the field turns to masked
            // Password input first and back to Text second. Single throws unless exactly one icon
            // is visible, which also checks that the icons swap.
            foreach (var expected in new[] { MaterialTextFieldInputType.Password, MaterialTextFieldInputType.Text })
            {
                var icon = new[] { "PasswordIcon", "HidePasswordIcon" }.Select(page.FindByName<Image>).Single(i => i.IsVisible);
                icon.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(icon);
                Assert.Equal(expected, password.InputType);
            }

            // With both fields still empty, the first attempt must show the required-fields
            // message and both warning markers.
            login.LoginCommand.Execute(null);
            Until(() => Said(AppResources.RequiredAllInfo));
            Assert.True(((LoginPage)Shown)._emailWarn.IsVisible && ((LoginPage)Shown)._passwordWarn.IsVisible);

            login.Email = "alice@example.com";
            login.Password = "wrong";
            login.LoginCommand.Execute(null);
            // The server rejects the wrong password. An address without @ is then refused with the
            // invalid-email message, and no user sub may be stored after any of the three
            // attempts.
            Until(() => Said(Resources.Language.AppResources.LoginFail));

            login.Email = "alice.example.com";
            login.LoginCommand.Execute(null);
            Until(() => Said(Resources.Language.AppResources.InvalidEmail));
            Assert.IsNotType<TabbedPage>(Application.Current.MainPage);
            Assert.Null(Resolve<ISecurityTokenDataStore>().GetUserSubAsync().Result);
        }

        [Fact]
        public void RegisterCreatesTheAccountAndSignsIn()
        {
            var register = OpenRegister();
            // Unfocus runs the e-mail check on the new address before sign-up. The profile page
            // model must then receive the same user object the register page model filled.
            FillRegister(register, "carol@example.com", "Carol#2026", "0123456789");
            Unfocus();
            register.SignUpCommand.Execute(null);
            var profile = WaitFor<CreateProfilePageModel>();
            Assert.Same(register.User, profile.User);

            // A cancelled camera leaves the photo unset; the next one takes it.
            Answer(AppResources.Camera);
            // Each camera attempt queues the Camera choice for the source picker, and PressEnabled
            // turning true again marks the command as finished.
            profile.OpenSelfieCameraCommand.Execute(null);
            Until(() => profile.PressEnabled);
            Assert.Null(profile.User.FacePhotoMedia);
            // Only the attempt inside WithPhoto yields a photo; its return value is compared below
            // with the image bytes the server stores for the user.
            var photo = WithPhoto(() =>
            {
                Answer(AppResources.Camera);
                profile.OpenSelfieCameraCommand.Execute(null);
                Until(() => profile.PressEnabled && profile.User.FacePhotoMedia != null);
            });
            // A cancelled retake keeps it.
            Answer(AppResources.Camera);
            profile.OpenSelfieCameraCommand.Execute(null);
            Until(() => profile.PressEnabled);

            // The first name and the terms tick are the last two requirements. Once both are set,
            // creating the profile ends on the tab page.
            profile.User.FirstName = "Carol";
            profile.IsRead = true;
            profile.CreateProfileCommand.Execute(null);
            Until(() => Application.Current.MainPage is TabbedPage);

            // The stored sub identifies the new user on the server, which must hold the name,
            // phone and photo, and the chosen password must sign in directly against the API.
            var sub = Resolve<ISecurityTokenDataStore>().GetUserSubAsync().Result;
            var user = Server<UserDTO>("api/v1/user/GetUserInfo", new { Sub = sub });
            Assert.Equal("Carol", user.FirstName);
            Assert.Equal("0123456789", user.Phone);
            Assert.Equal(photo, Photo(user));
            Assert.True(Login("carol@example.com", "Carol#2026"));
        }

        [Fact]
        public void RegisterWithAnEmailInUseGoesToTheRegisteredAppsAndOnToLogin()
        {
            var register = OpenRegister();
            // Unfocusing with an address already in use opens the registered-apps page listing
            // where it is registered, and the register field is then cleared to an empty string.
            register.User.Email = "bob@example.com";
            Unfocus();
            var registered = WaitFor<RegisteredAppPageModel>();
            Assert.Equal("bob@example.com", registered.Email);
            Assert.Equal(new[] { "Demo Salon & Cafe" }, registered.AppInfoList.Select(a => a.AppName));
            Until(() => register.User.Email == "");

            registered.LoginCommand.Execute(null);
            // The login page opens with that address already filled in.
            Assert.Equal("bob@example.com", WaitFor<LoginPageModel>().Email);
        }

        [Fact]
        public void RegisterChecksTheFieldsInOrderAndTheTermsTick()
        {
            var register = OpenRegister();
            // A malformed address is reported by the unfocus check alone, before any sign-up is
            // attempted.
            register.User.Email = "dave@example";
            Unfocus();
            Until(() => Said("Invalid email format"));

            // Each case breaks one field while the others stay valid: an empty e-mail, a domain
            // with no dot, a nine-digit mobile number against the valid ten, and a five-character
            // password below the six required.
            Expect(register, "", "Dave#2026", "0123456789", AppResources.RequiredAllInfo);
            Expect(register, "dave@example", "Dave#2026", "0123456789", AppResources.InvalidEmail);
            Expect(register, "dave@example.com", "Dave#2026", "012345678", AppResources.InvalidMobileNo);
            Expect(register, "dave@example.com", "Dave1", "0123456789", AppResources.PassMin6);
            FillRegister(register, "dave@example.com", "Dave#2026", "0123456789");
            // The two passwords differ only in their last digit and must still be rejected as not
            // matching.
            register.ConfirmPassword = "Dave#2027";
            register.SignUpCommand.Execute(null);
            Until(() => Said(AppResources.PassConfirmPassNotSame));

            register.ConfirmPassword = "Dave#2026";
            register.SignUpCommand.Execute(null);
            var profile = WaitFor<CreateProfilePageModel>();
            // On the profile page an empty first name fails first. With a name but the terms box
            // unticked, the terms message appears instead, and the server check confirms no
            // account was created, since the e-mail still counts as new.
            profile.CreateProfileCommand.Execute(null);
            Until(() => Said(AppResources.RequiredAllInfo) && profile.PressEnabled);
            profile.User.FirstName = "Dave";
            profile.CreateProfileCommand.Execute(null);
            Until(() => Said(AppResources.ReadTncAndPrivacyPolicy));
            Assert.True(Server<UsernameEmailValidDTO>("api/v1/user/CheckIsEmailValid?email=dave@example.com&companyId=12").IsNewEmail);
        }

        [Fact]
        public void ForgotPasswordOpensThePortalAndGoesBackOnConfirmation()
        {
            var login = OpenLogin();
            login.ForgotPasswordCommand.Execute(null);
            WaitFor<ForgotPasswordPageModel>();
            // The forgot-password page hosts a web view whose source is the portal's reset form.
            var web = (WebView)((ContentPage)Shown).Content;
            Assert.Equal("https://visitor-portal.example/Identity/Account/ForgotPassword", ((UrlWebViewSource)web.Source).Url);

            // Navigating to the form itself keeps the page open. Reaching the confirmation address
            // returns to the same login page model and shows the e-mail-sent message.
            web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, "https://visitor-portal.example/Identity/Account/ForgotPassword", WebNavigationResult.Success));
            Assert.IsType<ForgotPasswordPage>(Shown);
            web.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, "https://visitor-portal.example/Identity/Account/ForgotPasswordConfirmation", WebNavigationResult.Success));
            Assert.Same(login, WaitFor<LoginPageModel>());
            Assert.True(Said("We have sent you an email."));
        }

        [Fact]
        public void ProfileEditIsSavedAndTheQrShowsTheUserSub()
        {
            SignIn("bob@example.com", "Bob#2026");
            OpenAccountTab().GoProfilePageCommand.Execute(null);
            var profile = WaitFor<RetailMyProfilePageModel>();
            // The profile loads asynchronously, so the test waits for the sub before comparing the
            // name and the page's QR code, which encodes that sub.
            Until(() => profile.AppSub == BobSub);
            Assert.Equal("Bob", profile.FirstName);
            Assert.Equal(BobSub, ((RetailMyProfilePage)Shown)._qrCode.BarcodeValue);

            profile.FirstName = "Robert";
            profile.MobileNumber = "0129876543";
            profile.Birthday = new DateTime(1988, 3, 3);
            // PickPhoto picks the gallery route this time, and the empty answer queue shows the
            // picker has taken that answer.
            var photo = WithPhoto(() =>
            {
                Answer(AppResources.PickPhoto);
                profile.OpenCameraCommand.Execute(null);
                Until(() => profile.PressEnabled && FormsHost.FormsPlatform.Answers.IsEmpty);
            });
            profile.UpdateProfileCommand.Execute(null);
            Until(() => Said(AppResources.ProfileUpdateSuccessfully));
            var user = Server<UserDTO>("api/v1/user/GetUserInfo", new { Sub = BobSub });
            // The birthday is compared by its date only, so any time part the server stores does
            // not fail the check.
            Assert.Equal(("Robert", "0129876543", new DateTime(1988, 3, 3)), (user.FirstName, user.Phone, user.Birthday.Value.Date));
            Assert.Equal(photo, Photo(user));

            // The QR popup is the topmost entry on the popup stack and must encode the same sub.
            // All popups are closed afterwards.
            profile.PopQrCodeCommand.Execute(null);
            var qr = (QrCodePopupPage)PopupNavigation.Instance.PopupStack.Last();
            Assert.Equal(BobSub, qr.FindByName<ZXingBarcodeImageView>("qrImage").BarcodeValue);
            PopupNavigation.Instance.PopAllAsync();
        }

        [Fact]
        public void ChangePasswordSignsOutAndOnlyTheNewPasswordSignsIn()
        {
            var change = OpenChangePassword("alice@example.com", "Alice#2026");
            change.OldPassword = "Alice#2026";
            change.NewPassword = "Alice#2027";
            change.ConfirmNewPassword = "Alice#2027";
            // A successful change returns to onboarding with a notice and clears the stored sub,
            // after which the API accepts only the new password.
            change.ChangePasswordCommand.Execute(null);
            WaitFor<OnBoardingPageModel>();
            Assert.True(Said("Please login with your new password"));
            Assert.Null(Resolve<ISecurityTokenDataStore>().GetUserSubAsync().Result);
            Assert.False(Login("alice@example.com", "Alice#2026"));
            Assert.True(Login("alice@example.com", "Alice#2027"));
        }

        [Fact]
        public void ChangePasswordChecksInOrderAndAWrongOldPasswordFails()
        {
            var change = OpenChangePassword("bob@example.com", "Bob#2026");
            var page = (ChangePasswordPage)Shown;
            // All-empty input shows the required message and marks only the old-password field,
            // while the new-password warning stays hidden.
            Expect(change, "", "", "", "Fill in all information before continue");
            Assert.True(page._oldPasswordWarn.IsVisible);
            Assert.False(page._newPasswordWarn.IsVisible);
            // The cases are a mismatched confirmation, a five-character password, a new password
            // that differs from the old one only in letter case and is still refused as the same,
            // and a wrong old password the server refuses. After all of them the user stays signed
            // in and the old password still works.
            Expect(change, "Bob#2026", "Bob#2027", "Bob#2028", "Password and confirm password is not same");
            Expect(change, "Bob#2026", "Bob12", "Bob12", "The password must contain at least 6 characters");
            Expect(change, "Bob#2026", "BOB#2026", "BOB#2026", "Old password must not same with new password");
            Expect(change, "Bob#2025", "Bob#2027", "Bob#2027", "Fail to update");
            Assert.IsAssignableFrom<TabbedPage>(Application.Current.MainPage);
            Assert.True(Login("bob@example.com", "Bob#2026"));
        }

        [Fact]
        public void DeleteAccountNeedsTheWordDeleteAndSignsOut()
        {
            SignIn("bob@example.com", "Bob#2026");
            var settings = OpenAccountTab();

            // Any word other than DELETE leaves the account in place, and the API still accepts
            // its password.
            DeleteWith(settings, "remove");
            Until(() => Said(AppResources.AccountNotDeleted));
            Assert.True(Login("bob@example.com", "Bob#2026"));

            // An empty word keeps the popup open; cancel closes it.
            settings.DeleteAccountCommand.Execute(null);
            var popup = (DeleteAccountPopupPage)PopupNavigation.Instance.PopupStack.Last();
            // ClosePopupCommand is the confirm step used by DeleteWith; with no word typed, it
            // leaves the popup on the stack.
            popup.ClosePopupCommand.Execute(null);
            Assert.Contains(popup, PopupNavigation.Instance.PopupStack);
            popup.CancelCommand.Execute(null);
            Assert.Empty(PopupNavigation.Instance.PopupStack);

            // With DELETE typed the account is removed: the app returns to onboarding, the API
            // refuses the old password and the e-mail counts as new again.
            DeleteWith(settings, "DELETE");
            WaitFor<OnBoardingPageModel>();
            Assert.True(Said(AppResources.DeleteSuccessfullyMessage));
            Assert.False(Login("bob@example.com", "Bob#2026"));
            Assert.True(Server<UsernameEmailValidDTO>("api/v1/user/CheckIsEmailValid?email=bob@example.com&companyId=12").IsNewEmail);
        }

        [Fact]
        public void LogOutAsksFirstThenGoesBackToOnboarding()
        {
            SignIn("alice@example.com", "Alice#2026");
            var settings = OpenAccountTab();
            // Declining the confirmation keeps the stored sub. Waiting on PressEnabled ensures the
            // command has finished before the sub is read.
            Answer(false);
            settings.LogOutCommand.Execute(null);
            Until(() => Said(AppResources.DoYouWantToLogOut) && settings.PressEnabled);
            Assert.Equal(AliceSub, Resolve<ISecurityTokenDataStore>().GetUserSubAsync().Result);

            Answer(true);
            settings.LogOutCommand.Execute(null);
            WaitFor<OnBoardingPageModel>();
            // Confirming clears both the user sub and the security token.
            Assert.Null(Resolve<ISecurityTokenDataStore>().GetUserSubAsync().Result);
            Assert.Null(Resolve<ISecurityTokenDataStore>().GetSecurityTokenAsync().Result);
        }


        /// <summary>
        /// Selects the last tab (Account) and waits for its settings page model and then its header
        /// text, so callers get a model that has finished loading its header.
        /// </summary>
        static SettingsPageModel OpenAccountTab()
        {
            var tabs = (TabbedPage)Application.Current.MainPage;
            tabs.CurrentPage = tabs.Children.Last();
            var settings = WaitFor<SettingsPageModel>();
            Until(() => settings.HeaderText != null);
            return settings;
        }

        /// <summary>
        /// Starts the app and goes from onboarding to the sign-up page.
        /// </summary>
        static RegisterPageModel OpenRegister()
        {
            Start();
            WaitFor<OnBoardingPageModel>().GoSignUpPageCommand.Execute(null);
            return WaitFor<RegisterPageModel>();
        }

        /// <summary>
        /// Sets the confirm field to the same password, so callers that test a mismatch override
        /// ConfirmPassword afterwards.
        /// </summary>
        static void FillRegister(RegisterPageModel register, string email, string password, string mobile)
        {
            register.User.Email = email;
            register.User.Password = password;
            register.ConfirmPassword = password;
            register.User.MobileNumber = mobile;
        }

        /// <summary>
        /// Counts the messages shown so far, runs sign-up, then waits until one more message has
        /// appeared and the button is enabled again. For example, with 3 messages before, it waits
        /// for the fourth and checks that it ends with the expected text; EndsWith allows a title
        /// or prefix in front of the message.
        /// </summary>
        static void Expect(RegisterPageModel register, string email, string password, string mobile, string message)
        {
            FillRegister(register, email, password, mobile);
            var before = FormsHost.FormsPlatform.Shown.Count;
            register.SignUpCommand.Execute(null);
            Until(() => FormsHost.FormsPlatform.Shown.Count > before && register.PressEnabled);
            Assert.EndsWith(message, FormsHost.FormsPlatform.Shown.Last());
        }

        /// <summary>
        /// Follows the same pattern on the change-password page: the three fields are set directly
        /// and the newest shown message is checked once the command is enabled again.
        /// </summary>
        static void Expect(ChangePasswordPageModel change, string old, string password, string confirm, string message)
        {
            change.OldPassword = old;
            change.NewPassword = password;
            change.ConfirmNewPassword = confirm;
            var before = FormsHost.FormsPlatform.Shown.Count;
            change.ChangePasswordCommand.Execute(null);
            Until(() => FormsHost.FormsPlatform.Shown.Count > before && change.PressEnabled);
            Assert.EndsWith(message, FormsHost.FormsPlatform.Shown.Last());
        }

        /// <summary>The register page's fields check the e-mail when one loses focus.</summary>
        static void Unfocus()
        {
            // Takes the first text field in a depth-first walk of the shown page. Switching
            // IsFocused on and then off through the renderer path raises the focus change the page
            // reacts to.
            var field = Fields(Shown).OfType<MaterialTextField>().First();
            ((IElementController)field.Content).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            ((IElementController)field.Content).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        /// <summary>
        /// Yields every logical descendant depth first by recursion, each parent before its
        /// children; for a layout holding two fields it yields the layout, then the first field and
        /// its children, then the second field.
        /// </summary>
        static IEnumerable<Element> Fields(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (var inner in Fields(child))
                {
                    yield return inner;
                }
            }
        }

        /// <summary>
        /// Signs in and opens the profile from the Account tab, waits until the profile has loaded
        /// its sub, then opens the change-password page from it.
        /// </summary>
        static ChangePasswordPageModel OpenChangePassword(string email, string password)
        {
            SignIn(email, password);
            OpenAccountTab().GoProfilePageCommand.Execute(null);
            var profile = WaitFor<RetailMyProfilePageModel>();
            Until(() => profile.AppSub != null);
            profile.GoToChangePasswordCommand.Execute(null);
            return WaitFor<ChangePasswordPageModel>();
        }

        /// <summary>
        /// Opens the delete popup, types the word and confirms, leaving the wait for the outcome to
        /// the caller.
        /// </summary>
        static void DeleteWith(SettingsPageModel settings, string word)
        {
            settings.DeleteAccountCommand.Execute(null);
            var popup = (DeleteAccountPopupPage)PopupNavigation.Instance.PopupStack.Last();
            popup.TypedText = word;
            popup.ClosePopupCommand.Execute(null);
        }

        /// <summary>
        /// Signs in directly against the API, with the company id used throughout these tests, and
        /// reports only whether the server accepted the request. It checks server state without
        /// touching the app's session.
        /// </summary>
        static bool Login(string email, string password)
        {
            using var client = new HttpClient { BaseAddress = new Uri(ApiUrl) };
            var body = JsonConvert.SerializeObject(new { Email = email, Password = password, CompanyId = 12 });
            return client.PostAsync("api/v1/user/Login", new StringContent(body, Encoding.UTF8, "application/json")).Result.IsSuccessStatusCode;
        }

        /// <summary>
        /// Downloads the stored profile image named by ProfileImageUrl, so its bytes can be
        /// compared with the photo the test supplied.
        /// </summary>
        static byte[] Photo(UserDTO user)
        {
            using var client = new HttpClient { BaseAddress = new Uri(ApiUrl) };
            return client.GetByteArrayAsync("MyProfileImages/" + user.ProfileImageUrl).Result;
        }
    }
}

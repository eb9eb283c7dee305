/*
 * Drives the sign-in screen, where the email and password are bound in and LoginCommand checks
 * them and sends them to IUserService. When a token comes back, it marks the app as logged in,
 * saves settings and runs GoToMainPageCommand. Validation relies on the current page being a
 * LoginPage, because it reveals that page's warning labels; on any other page validation fails.
 * Two more commands push the forgot-password and registration page models. Every handler shares
 * the PressEnabled flag, so a press made while another action is still running is ignored.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using FreshMvvm;
using Xamarin.Forms;
using Newtonsoft.Json;
using VisitorUserApp.Services.Auth;
using VisitorUserApp.ViewModel.Auth;
using VisitorUserApp.DTO.Auth;

using VisitorUserApp.Page.Auth;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Abstractions.Application;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Core;

using VisitorUserApp.Page;
using Xamarin.Essentials;
using Acr.UserDialogs;
using VisitorUserApp.DTO.Booking;

namespace VisitorUserApp.PageModel.Auth
{
    public class LoginPageModel : BasePageModel
    {
        private Command goSignUpPageCommand;
        public Command GoSignUpPageCommand
        {
            get
            {
                return goSignUpPageCommand;
            }
            set
            {
                if (object.Equals(goSignUpPageCommand, value))
                    return;

                goSignUpPageCommand = value;
                RaisePropertyChanged(() => GoSignUpPageCommand);
            }
        }

        private Command forgotPasswordCommand;
        public Command ForgotPasswordCommand
        {
            get
            {
                return forgotPasswordCommand;
            }
            set
            {
                if (object.Equals(forgotPasswordCommand, value))
                    return;

                forgotPasswordCommand = value;
                RaisePropertyChanged(() => ForgotPasswordCommand);
            }
        }

        private Command loginCommand;
        public Command LoginCommand
        {
            get
            {
                return loginCommand;
            }
            set
            {
                if (object.Equals(loginCommand, value))
                    return;

                loginCommand = value;
                RaisePropertyChanged(() => LoginCommand);
            }
        }

        private Command goToMainPageCommand;
        public Command GoToMainPageCommand
        {
            get
            {
                return goToMainPageCommand;
            }
            set
            {
                if (object.Equals(goToMainPageCommand, value))
                    return;

                goToMainPageCommand = value;
                RaisePropertyChanged(() => GoToMainPageCommand);
            }
        }

        private UserViewModel user;
        public UserViewModel User
        {
            get
            {
                return user;
            }
            set
            {
                if (object.Equals(user, value))
                    return;

                user = value;
                RaisePropertyChanged(() => User);
            }
        }


        /// <summary>
        /// Set only by the three-argument constructor; the parameterless constructor leaves these
        /// fields null.
        /// </summary>
        private readonly IUserService _userService;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        private readonly IAppConfig _appConfig;

        private string email;
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                if (string.Equals(email, value, System.StringComparison.Ordinal))
                    return;
                
                email = value;
                RaisePropertyChanged(() => Email);
            }
        }

        private string password;
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                if (string.Equals(password, value, System.StringComparison.Ordinal))
                    return;
                
                password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public LoginPageModel() : base()
        {
            // Only GoToMainPageCommand is created here; the sign-up, forgot-password and login
            // commands stay null, so views bound to them have no action.
            GoToMainPageCommand = new Command(async () => GoToMainPageAsync());
        }

        public LoginPageModel(IUserService userService, ISecurityTokenDataStore securityTokenDataStore, IAppConfig appConfig) : base()
        {
            _appConfig = appConfig;
            _userService = userService;
            _securityTokenDataStore = securityTokenDataStore;
            GoSignUpPageCommand = new Command(async () => await GoSignUpPageAsync());
            ForgotPasswordCommand = new Command(async () => await ForgotPasswordAsync());
            LoginCommand = new Command(async () => await LoginAsync());
            GoToMainPageCommand = new Command(async () => GoToMainPageAsync());
        }

        /// <summary>
        /// FreshMvvm passes the data given to PushPageModel; RegisteredAppPageModel pushes its
        /// email as a string, which fills the Email field here.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            if (initData is string email)
            {
                Email = email;
            }
        }

        protected override void ViewIsAppearing(object sender, System.EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
        }



        private async Task LoginAsync()
        {
            if (PressEnabled)
            {
                // Disposing the value returned by Loading closes the spinner when the block ends,
                // including after a failed login or failed validation.
                using (UserDialogs.Instance.Loading(Resources.Language.AppResources.Loading))
                {
                    PressEnabled = false;
                    if (await ValidateInformation())
                    {
                        // The email serves as both Email and Username, and the company comes from
                        // Constants.CompanyId.
                        UserDTO userInfo = new UserDTO
                        {
                            Email = Email,
                            Password = Password,
                            Username = Email,
                            CompanyId = Constants.CompanyId
                        };

                        var token = await _userService.UserLoginAsync(userInfo);

                        // A null token is the only failure this code checks for; the token itself
                        // is not stored here.
                        if (token == null)
                            await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, Resources.Language.AppResources.LoginFail, Resources.Language.AppResources.OK);
                        else
                        {
                            // IsLogin is saved before navigating, so the logged-in state is
                            // persisted before the main page takes over.
                            AppSettings.Instance.IsLogin = true;
                            await AppSettings.Instance.Save();
                            GoToMainPageCommand.Execute(null);
                        }
                    }
                    // Runs whether validation or login succeeded or failed, so the next press is
                    // accepted.
                    PressEnabled = true;
                }
                UserDialogs.Instance.HideLoading();
            }
        }

        private async Task ForgotPasswordAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                await CoreMethods.PushPageModel<ForgotPasswordPageModel>();
                PressEnabled = true;
            }
        }

        private async Task GoSignUpPageAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                await CoreMethods.PushPageModel<RegisterPageModel>();
                PressEnabled = true;
            }
        }

        private async Task<bool> ValidateInformation()
        {
            // Any non-zero count of missing fields fails validation; the count is also 1 when the
            // page is not a LoginPage.
            if (CheckTextField() > 0)
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, Resources.Language.AppResources.RequiredAllInfo, Resources.Language.AppResources.OK);
                return false;
            }

            // Runs only after CheckTextField has ensured Email is not null or empty, so
            // Email.Contains cannot hit a null string.
            if (!CheckEmailFormat())
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, Resources.Language.AppResources.InvalidEmail, Resources.Language.AppResources.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns how many required fields are empty and shows each matching warning label; for
        /// example, with both fields blank it returns 2 and shows both warnings. The labels are
        /// only ever shown here, never hidden.
        /// </summary>
        private int CheckTextField()
        {
            var currentPage = CurrentPage as LoginPage;
            if (currentPage == null)
            {
                return 1;
            }

            int flags = 0;
            if (string.IsNullOrEmpty(Email))
            {
                currentPage._emailWarn.IsVisible = true;
                flags++;
            }

            if (string.IsNullOrEmpty(Password))
            {
                currentPage._passwordWarn.IsVisible = true;
                flags++;
            }
            return flags;
        }

        private bool CheckEmailFormat()
        {
            // Outside a LoginPage there is no warning label to show, so the email is reported as
            // invalid.
            var currentPage = CurrentPage as LoginPage;
            if (currentPage == null)
            {
                return false;
            }

            // Any string without '@' is rejected and the email warning is shown; one with '@'
            // anywhere passes.
            if (!Email.Contains("@"))
            {
                currentPage._emailWarn.IsVisible = true;
                return false;
            }
            return true;
        }





    }
}

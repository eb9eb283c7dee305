/*
 * Collects the first sign-up entries and validates them against the warning labels on
 * RegisterPage. If they pass, it pushes CreateProfilePageModel with User. The page binds into
 * User's fields and into ConfirmPassword. SignUpAsync runs ValidateInformation, which calls the
 * checks in a fixed order and stops at the first failure with an alert. Each check casts
 * CurrentPage to RegisterPage and fails if the cast fails. A check can make warning labels
 * visible, and nothing in this class hides them again.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Input;

using FreshMvvm;
using Xamarin.Forms;

using Acr.UserDialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using VisitorUserApp.Page;
using VisitorUserApp.Page.Auth;

using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Core;

using VisitorUserApp.DTO.Auth;

using VisitorUserApp.ViewModel;
using VisitorUserApp.ViewModel.Auth;

namespace VisitorUserApp.PageModel.Auth
{
    /// <summary>
    /// Page model for the first sign-up step. It validates the user's entries, then passes User on
    /// to CreateProfilePageModel.
    /// </summary>
    public class RegisterPageModel : BasePageModel
    {
        /// <summary>
        /// Both command setters return early for the same instance, so PropertyChanged fires only
        /// on a real change.
        /// </summary>
        private ICommand goLoginPageCommand;
        public ICommand GoLoginPageCommand
        {
            get
            {
                return goLoginPageCommand;
            }
            set
            {
                if (object.Equals(goLoginPageCommand, value))
                    return;

                goLoginPageCommand = value;
                RaisePropertyChanged(() => GoLoginPageCommand);
            }
        }

        private ICommand signUpCommand;
        public ICommand SignUpCommand
        {
            get
            {
                return signUpCommand;
            }
            set
            {
                if (object.Equals(signUpCommand, value))
                    return;

                signUpCommand = value;
                RaisePropertyChanged(() => SignUpCommand);
            }
        }

        /// <summary>
        /// Initialised here so that the bindings and the checks below can read User's fields
        /// straight away.
        /// </summary>
        private UserViewModel user = new UserViewModel();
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
        /// Kept outside User and read only in CheckPasswordAndConfirmPassword, so the confirmation
        /// is not part of what CreateProfilePageModel receives.
        /// </summary>
        private string confirmPassword;
        public string ConfirmPassword
        {
            get
            {
                return confirmPassword;
            }
            set
            {
                if (string.Equals(confirmPassword, value, System.StringComparison.Ordinal))
                    return;

                confirmPassword = value;
                RaisePropertyChanged(() => ConfirmPassword);
            }
        }

        /// <summary>
        /// The handlers are wrapped in async lambdas, so Execute returns before validation or
        /// navigation finishes.
        /// </summary>
        public RegisterPageModel() : base()
        {
            GoLoginPageCommand = new Command(async () => await GoLoginPageAsync());
            SignUpCommand = new Command(async () => await SignUpAsync());
        }

        /// <summary>
        /// PressEnabled stays cleared through the validation alerts and the push, and is set back
        /// on both the pass and the fail path. On success, the same User instance is passed on as
        /// init data.
        /// </summary>
        private async Task SignUpAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                if (await ValidateInformation())
                {
                    await CoreMethods.PushPageModel<CreateProfilePageModel>(User);
                }
                PressEnabled = true;
            }
        }

        private async Task GoLoginPageAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // No email is passed, so LoginPageModel's Init leaves its email field empty,
                // because it fills the field only from a string.
                await CoreMethods.PushPageModel<LoginPageModel>();
                PressEnabled = true;
            }
        }

        /// <summary>
        /// The order matters. CheckTextField guarantees non-empty email, mobile number and
        /// password, so the later length and format checks can safely read .Length.
        /// </summary>
        private async Task<bool> ValidateInformation()
        {
            // Every empty field counts. For example, an empty email and an empty mobile number
            // give 2, and one RequiredAllInfo alert covers them both.
            if (CheckTextField() > 0)
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, Resources.Language.AppResources.RequiredAllInfo, Resources.Language.AppResources.OK);
                return false;
            }

            if (!CheckEmailFormat())
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, Resources.Language.AppResources.InvalidEmail, Resources.Language.AppResources.OK);
                return false;
            }

            if (!CheckPhoneLength())
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, Resources.Language.AppResources.InvalidMobileNo, Resources.Language.AppResources.OK);
                return false;
            }


            // Length is checked before the match. For example, "abc" with a confirmation of "abd"
            // reports PassMin6, not a mismatch.
            if (!CheckMinimumPasswordLength())
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, Resources.Language.AppResources.PassMin6, Resources.Language.AppResources.OK);
                return false;
            }

            if (!CheckPasswordAndConfirmPassword())
            {
                await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, Resources.Language.AppResources.PassConfirmPassNotSame, Resources.Language.AppResources.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the number of empty required fields and shows a warning label for each one. It
        /// returns 1 when the current page is not a RegisterPage.
        /// </summary>
        private int CheckTextField()
        {
            // If CurrentPage is not a RegisterPage, this returns 1, so validation fails without
            // touching any labels.
            var currentPage = CurrentPage as RegisterPage;
            if (currentPage == null)
            {
                return 1;
            }

            int flags = 0;

            // The three checks do not stop early, so every empty field gets its warning in a
            // single pass.
            if (string.IsNullOrEmpty(User.Email))
            {
                currentPage._emailWarn.IsVisible = true;
                flags++;
            }

            if (string.IsNullOrEmpty(User.Password))
            {
                currentPage._passwordWarn.IsVisible = true;
                flags++;
            }

            if (string.IsNullOrEmpty(User.MobileNumber))
            {
                currentPage._phoneNoWarn.IsVisible = true;
                flags++;
            }
            return flags;
        }

        /// <summary>
        /// This check is public, while the other checks are private. The format rule comes from
        /// Utils.IsValidEmail. It runs only after CheckTextField, so User.Email is not empty here.
        /// </summary>
        public bool CheckEmailFormat()
        {
            var currentPage = CurrentPage as RegisterPage;
            if (currentPage == null)
            {
                return false;
            }

            if (!Utils.IsValidEmail(User.Email))
            {
                currentPage._emailWarn.IsVisible = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs after CheckTextField, so MobileNumber is not empty and reading .Length is safe.
        /// </summary>
        private bool CheckPhoneLength()
        {
            var currentPage = CurrentPage as RegisterPage;
            if (currentPage == null)
            {
                return false;
            }

            // Only the length is checked, not the characters. For example, "0123456789" passes and
            // "012345678" fails.
            if (User.MobileNumber.Length < 10)
            {
                currentPage._phoneNoWarn.IsVisible = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// CheckTextField does not cover ConfirmPassword. An untouched confirm field is null, so
        /// "abcdef" compared with null fails here as a mismatch, not as a missing field.
        /// </summary>
        private bool CheckPasswordAndConfirmPassword()
        {
            var currentPage = CurrentPage as RegisterPage;
            if (currentPage == null)
            {
                return false;
            }

            // The password and its confirmation are compared ordinally. On a mismatch both fields
            // show a warning.
            if (User.Password != ConfirmPassword)
            {
                currentPage._conPasswordWarn.IsVisible = true;
                currentPage._passwordWarn.IsVisible = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// For example, "abc12" (5 characters) fails and "abc123" (6 characters) passes.
        /// User.Password is not empty by this point, because CheckTextField ran first.
        /// </summary>
        private bool CheckMinimumPasswordLength()
        {
            var currentPage = CurrentPage as RegisterPage;
            if (currentPage == null)
            {
                return false;
            }

            // The minimum length is 6 characters. The warning shown is on the confirm field, not
            // on the password field.
            if (User.Password.Length < 6)
            {
                currentPage._conPasswordWarn.IsVisible = true;
                return false;
            }
            return true;
        }


    }
}

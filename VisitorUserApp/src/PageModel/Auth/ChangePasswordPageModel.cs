/*
 * Handles the change-password form. The three password fields are bound properties, and
 * ChangePasswordCommand runs ChangePasswordAsync. That method validates the fields in a fixed
 * order, sends the old and new password as a ChangePasswordDTO to IUserService.ChangePassword, and
 * on success tells the user to sign in again, calls Utils.Logout and unsubscribes from push
 * notifications. The validation helpers report problems by alert and by making warning labels on
 * the ChangePasswordPage visible, so they need CurrentPage to be that page and fail otherwise.
 * PressEnabled stops a second tap from starting another run while one is in progress.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.Page.Auth;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Auth;
using Xamarin.Forms;
using System.Text.RegularExpressions;

namespace VisitorUserApp.PageModel.Auth
{
    public class ChangePasswordPageModel : BasePageModel
    {
        ICommand _changePasswordCommand;
        public ICommand ChangePasswordCommand
        {
            get
            {
                return _changePasswordCommand;
            }

            set
            {
                if (Equals(_changePasswordCommand, value))
                {
                    return;
                }

                _changePasswordCommand = value;
                RaisePropertyChanged(nameof(ChangePasswordCommand));
            }
        }

        readonly IUserService _userService;
        readonly IPushNotificationService _pushNotificationService;
        public ChangePasswordPageModel(IUserService userService, IPushNotificationService pushNotificationService)
        {
            _userService = userService;
            _pushNotificationService = pushNotificationService;

            ChangePasswordCommand = new Command(async () => { await ChangePasswordAsync(); });
        }

        string _oldPassword;
        public string OldPassword
        {
            get
            {
                return _oldPassword;
            }
            set
            {
                // Ordinal comparison means a change of case alone still counts as a change and
                // raises PropertyChanged, while setting the same value raises nothing.
                if (string.Equals(_oldPassword, value, StringComparison.Ordinal))
                {
                    return;
                }

                _oldPassword = value;
                RaisePropertyChanged( nameof(OldPassword));
            }
        }

        string _newPassword;
        public string NewPassword
        {
            get
            {
                return _newPassword;
            }
            set
            {
                if (string.Equals(_newPassword, value, StringComparison.Ordinal))
                {
                    return;
                }

                _newPassword = value;
                RaisePropertyChanged( nameof(NewPassword));
            }
        }

        string _confirmNewPassword;
        public string ConfirmNewPassword
        {
            get
            {
                return _confirmNewPassword;
            }
            set
            {
                if (string.Equals(_confirmNewPassword, value, StringComparison.Ordinal))
                {
                    return;
                }

                _confirmNewPassword = value;
                RaisePropertyChanged( nameof(ConfirmNewPassword));
            }
        }

        async Task ChangePasswordAsync()
        {
            // This is a re-entry guard: while a run is in progress PressEnabled is false, so extra
            // taps return here. Both the valid and the invalid path below end at the reset to
            // true.
            if (PressEnabled == false) return;
            PressEnabled = false;

            var validationResult = await ValidateInformation();
            if (validationResult == true)
            {
                var changePasswordDTO = new ChangePasswordDTO();
                changePasswordDTO.OldPassword = OldPassword;
                changePasswordDTO.NewPassword = NewPassword;

                // Only the old and new password are sent; the confirmation field is used by
                // validation alone.
                if (await _userService.ChangePassword(changePasswordDTO))
                {
                    // The alert is awaited before logging out, so the user dismisses the message
                    // before Utils.Logout and the unsubscribe run.
                    await CurrentPage.DisplayAlert("", "Please login with your new password", AppResources.OK);
                    Utils.Logout();
                    _pushNotificationService.Unsubcribe();
                }
                else
                {
                    await CurrentPage.DisplayAlert("", "Fail to update", AppResources.OK);
                }
            }

            PressEnabled = true;
        }

        #region Validation

        async Task<bool> ValidateInformation()
        {
            // Checks run in this order and stop at the first failure, so the format and old/new
            // checks, which call IsMatch and ToLower on the passwords, never see a null or empty
            // value.
            if (!CheckRequiredField())
            {
                await CurrentPage.DisplayAlert(AppResources.Alert, "Fill in all information before continue", AppResources.OK);
                return false;
            }
            else if (!CheckPasswordAndConfirmPassword())
            {
                await CurrentPage.DisplayAlert(AppResources.Alert, "Password and confirm password is not same", AppResources.OK);
                return false;
            }
            else if (!await CheckPasswordFormat())
            {
                return false;
            }
            else if(!CheckCurPassAndNewPass())
            {
                await CurrentPage.DisplayAlert(AppResources.Alert, "Old password must not same with new password", AppResources.OK);
                return false;
            }
            return true;
        }

        bool CheckRequiredField()
        {
            // A CurrentPage that is not a ChangePasswordPage counts as a failure, so validation
            // ends with the fill-in alert.
            var page = CurrentPage as ChangePasswordPage;
            if (page == null) return false;
            // Stops at the first empty field, so only that field's warning turns on. For example,
            // empty old and new passwords show just the old-password warning.
            if (string.IsNullOrEmpty(OldPassword))
            {
                page._oldPasswordWarn.IsVisible = true;
                return false;
            }
            else if (string.IsNullOrEmpty(NewPassword))
            {
                page._newPasswordWarn.IsVisible = true;
                return false;
            }
            else if (string.IsNullOrEmpty(ConfirmNewPassword))
            {
                page._conNewPasswordWarn.IsVisible = true;
                return false;
            }
            return true;
        }

        bool CheckPasswordAndConfirmPassword()
        {
            var page = CurrentPage as ChangePasswordPage;
            if (page == null) return false;
            // Plain string equality, which is case-sensitive: 'Abc123' and 'abc123' do not match.
            if (NewPassword != ConfirmNewPassword)
            {
                page._newPasswordWarn.IsVisible = true;
                page._conNewPasswordWarn.IsVisible = true;
                return false;
            }
            return true;
        }

        async Task<bool> CheckPasswordFormat()
        {
            var hasNumber = new Regex(@"[0-9]+");
            var hasUpperChar = new Regex(@"[A-Z]+");
            var hasLowerChar = new Regex(@"[a-z]+");
            // Only this rule is tested below. '.{6,}' needs six characters in a row other than a
            // line break, so 'abc12' fails and 'abc123' passes.
            var hasMinimum6Chars = new Regex(@".{6,}");

            if (!hasMinimum6Chars.IsMatch(NewPassword))
            {
                await CurrentPage.DisplayAlert(AppResources.Alert, "The password must contain at least 6 characters", AppResources.OK);
                return false;
            }
            return true;
        }

        bool CheckCurPassAndNewPass()
        {
            var page = CurrentPage as ChangePasswordPage;
            if (page == null) return false;
            // The comparison ignores case, so an old 'Secret1' and a new 'secret1' are rejected as
            // the same password.
            if (OldPassword.ToLower() == NewPassword.ToLower())
            {
                page._oldPasswordWarn.IsVisible = true;
                page._newPasswordWarn.IsVisible = true;
                return false;
            }
            return true;
        }

        #endregion
    }
}

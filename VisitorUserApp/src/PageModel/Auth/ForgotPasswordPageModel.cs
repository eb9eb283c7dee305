/*
 * Backs a password-reset screen that holds the entered email and exposes one command to act on it.
 * The command runs SendNewPasswordAsync, which uses the shared PressEnabled flag to ignore presses
 * while it is running. It shows an alert when the email is empty or has no '@'. Otherwise it tells
 * the user to follow the instructions sent to that address and pops back to the previous page.
 */
using System.Threading.Tasks;

using FreshMvvm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

using Acr.UserDialogs;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Abstractions.Auth;

using VisitorUserApp.Page.Auth;

using VisitorUserApp.PageModel;

using VisitorUserApp.DTO.Auth;
using VisitorUserApp.DTO.Booking;

using VisitorUserApp.ViewModel;
using VisitorUserApp.ViewModel.Auth;
using VisitorUserApp.ViewModel.Booking;

namespace VisitorUserApp.PageModel.Auth
{
    public class ForgotPasswordPageModel : BasePageModel
    {
        private Command sendNewPasswordCommand;
        public Command SendNewPasswordCommand
        {
            get
            {
                return sendNewPasswordCommand;
            }
            set
            {
                // Reassigning the same command returns early, so bound views are not notified
                // again.
                if (object.Equals(sendNewPasswordCommand, value))
                    return;

                sendNewPasswordCommand = value;
                RaisePropertyChanged(() => SendNewPasswordCommand);
            }
        }

        private string email;
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                // Ordinal comparison, so a change in letter case alone counts as a new value and
                // raises PropertyChanged.
                if (string.Equals(email, value, System.StringComparison.Ordinal))
                    return;
                
                email = value;
                RaisePropertyChanged(() => Email);
            }
        }

        private string forgetPasswordUrl = "https://visitor-portal.example/Identity/Account/ForgotPassword";
        public string ForgetPasswordUrl
        {
            get
            {
                return forgetPasswordUrl;
            }
            set
            {
                if (string.Equals(forgetPasswordUrl, value, System.StringComparison.Ordinal))
                    return;

                forgetPasswordUrl = value;
                RaisePropertyChanged(() => ForgetPasswordUrl);
            }
        }

        public ForgotPasswordPageModel() : base()
        {
            // The Command wraps the async method, so Execute returns as soon as the first await
            // yields and the rest of the work continues later.
            SendNewPasswordCommand = new Command(async () => await SendNewPasswordAsync());
        }

        private async Task SendNewPasswordAsync()
        {
            // A second press while the first is still awaiting an alert or navigation finds the
            // flag false and does nothing.
            if (PressEnabled)
            {
                PressEnabled = false;
                // Null and empty are rejected here, so CheckEmailFormat can call Contains on Email
                // without a null check; whitespace-only text passes on to the format check.
                if (string.IsNullOrEmpty(Email))
                {
                    await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "You must enter an email address to continue", Resources.Language.AppResources.OK);
                }
                else if (!CheckEmailFormat())
                {
                    await CurrentPage.DisplayAlert(Resources.Language.AppResources.Alert, "Invalid email format", Resources.Language.AppResources.OK);
                }
                else
                {
                    await CurrentPage.DisplayAlert("", "Please follow instruction in " + Email, Resources.Language.AppResources.OK);
                    await CoreMethods.PopPageModel(false, true);
                }
                // Reached on every branch, including after the page has been popped, so the button
                // is enabled again.
                PressEnabled = true;
            }
        }

        private bool CheckEmailFormat()
        {
            // Only the presence of '@' is tested: "a@" passes and "name.example" fails.
            if (Email.Contains("@"))
            {
                return true;
            }
            return false;
        }

    }
}

/*
 * Hosts a web-based password reset flow and, once the web view reaches the confirmation address,
 * tells the user an email was sent and runs the page model's back command.
 */
using System;
using VisitorUserApp.Resources.Language;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : ContentPage
    {
        public ForgotPasswordPage()
        {
            InitializeComponent();
        }

        private async void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Matches by substring, so any URL containing the confirmation marker counts.
            if (!string.IsNullOrWhiteSpace(e?.Url) && e.Url.Contains("ForgotPasswordConfirmation"))
            {
                // Awaiting the alert keeps the page open until the user dismisses it.
                await DisplayAlert("Success", "We have sent you an email. Please follow the step in email to reset password.", AppResources.OK);
                (BindingContext as PageModel.Auth.ForgotPasswordPageModel).BackCommand.Execute(null);
            }
        }
    }
}

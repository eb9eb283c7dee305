/*
 * Shows a popup whose OK button closes it and then runs the login page model's command to go to
 * the main page, ignoring repeat taps while that runs; the XAML binds to a new LoginPageModel made
 * in the constructor.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.PageModel.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendApprovalPopUpPage : PopupPage
    {
        private LoginPageModel pageModel;
        public LoginPageModel PageModel
        {
            get { return pageModel; }
            set
            {
                if (Equals(pageModel, value)) return;

                pageModel = value;
                OnPropertyChanged("PageModel");
            }
        }

        private bool pressEnabled;
        private bool PressEnabled
        {
            get { return pressEnabled; }
            set
            {
                if (pressEnabled == value)
                    return;

                pressEnabled = value;
                OnPropertyChanged("PressEnabled");
            }
        }

        public SendApprovalPopUpPage()
        {
            // Starts enabled so the first tap is accepted; the field is set directly, raising no
            // change notification.
            pressEnabled = true;

            InitializeComponent();

            BindingContext = PageModel = new LoginPageModel();
        }

        private async void Ok_Clicked(object sender, EventArgs e)
        {
            if (PressEnabled)
            {
                // Cleared before the await, so a second tap during the close animation does
                // nothing.
                PressEnabled = false;

                await PopupNavigation.Instance.PopAsync(true);

                // Runs only once the popup has been removed.
                PageModel.GoToMainPageCommand.Execute(null);

                PressEnabled = true;
            }
        }   
    }
}

using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.PageModel.Auth;

namespace VisitorUserApp.Page.PopUp
{
    using System;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Update approval pop up page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateApprovalPopUpPage : PopupPage
    {
        private LoginPageModel pageModel;

        /// <summary>
        /// Cleared while a tap is being handled, so Ok_Clicked ignores repeat taps.
        /// </summary>
        private bool pressEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateApprovalPopUpPage"/> class.
        /// </summary>
        public UpdateApprovalPopUpPage()
        {
            pressEnabled = true;
            InitializeComponent();
            // One instance serves as both binding source and PageModel, so XAML bindings and
            // code-behind share the same state.
            this.BindingContext = this.PageModel = new LoginPageModel();
        }

        /// <summary>
        /// Gets or sets the page model.
        /// </summary>
        /// <value>The page model.</value>
        public LoginPageModel PageModel
        {
            get => pageModel;
            set
            {
                if (Equals(pageModel, value))
                {
                    return;
                }

                pageModel = value;
                this.OnPropertyChanged(nameof(PageModel));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="UpdateApprovalPopUpPage"/> press enabled.
        /// </summary>
        /// <value><c>true</c> if press enabled; otherwise, <c>false</c>.</value>
        bool PressEnabled
        {
            get => pressEnabled;
            set
            {
                if (pressEnabled == value)
                {
                    return;
                }

                pressEnabled = value;
                OnPropertyChanged(nameof(PressEnabled));
            }
        }

        private async void Ok_Clicked(object sender, EventArgs e)
        {
            // Extra taps during the awaited pop are ignored because the flag is cleared before the
            // await.
            if (PressEnabled)
            {
                this.PressEnabled = false;
                await PopupNavigation.Instance.PopAsync();
                // Navigation starts only after the pop-up is removed; Execute is not awaited, so
                // the flag resets right after it starts.
                this.PageModel.GoToMainPageCommand.Execute(null);
                this.PressEnabled = true;
            }
        }
    }
}

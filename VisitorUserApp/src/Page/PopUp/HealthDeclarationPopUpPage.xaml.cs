/*
 * Runs a three-step health questionnaire in a popup over the appointment flow, switching which of
 * three layouts is visible instead of navigating between pages. On each step, choosing index 1 in
 * that step's radio group moves forward, and any other choice closes the popup without submitting.
 * On the last step, index 1 records the current time as the last health prompt in app settings,
 * saves it, closes the popup and then runs the appointment page model's submit command.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.ViewModel.Appointment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HealthDeclarationPopUpPage : PopupPage
    {
        CreateAppointmentPageModel cda;

        public CreateAppointmentPageModel PageModel
        {
            get
            {
                return cda;
            }
            set
            {
                // Skips the assignment and change notification when the same model is set again.
                if (Equals(cda, value))
                {
                    return;
                }

                cda = value;
                OnPropertyChanged();
            }
        }

        public HealthDeclarationPopUpPage(ISecurityTokenDataStore securityTokenDataStore, IVisitService visitService, AppointmentViewModel model)
        {
            InitializeComponent();

            // One instance serves as both the binding context and PageModel, so XAML bindings and
            // PopPage's submit act on the same form state.
            BindingContext = PageModel = new CreateAppointmentPageModel(visitService, securityTokenDataStore, model);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Resetting on every appearance makes a reopened popup start at the first step.
            FirstPageLayout.IsVisible = true;
            SecondPageLayout.IsVisible = false;
            ThirdPageLayout.IsVisible = false;
        }

        async void ClickToSecondPage(object sender, System.EventArgs e)
        {
            if (FirstRadioGroup.SelectedIndex == 1)
            {
                FirstPageLayout.IsVisible = false;
                SecondPageLayout.IsVisible = true;
                ThirdPageLayout.IsVisible = false;
            }
            else
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }

        async void ClickToThirdPage(object sender, System.EventArgs e)
        {
            if (SecondRadioGroup.SelectedIndex == 1)
            {
                FirstPageLayout.IsVisible = false;
                SecondPageLayout.IsVisible = false;
                ThirdPageLayout.IsVisible = true;
            }
            else
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }

        async void PopPage(object sender, System.EventArgs e)
        {
            if (ThirdRadioGroup.SelectedIndex == 1)
            {
                // The prompt time is saved before closing, and the submit runs only after the
                // popup has been removed.
                AppSettings.Instance.LastHealthPromptDateTime = System.DateTime.Now;
                await AppSettings.Instance.Save();
                await PopupNavigation.Instance.PopAsync(true);
                PageModel.SubmitFormCommand.Execute(null);
            }
            else
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }
    }
}

/*
 * Asks the user to confirm cancelling a visit in a popup. The constructor stores the visit id and
 * creates the booking page model, which also becomes the binding context. The Yes handler closes
 * the popup, runs the cancellation through the page model and, only on success, navigates to the
 * main page. A shared press flag makes both handlers ignore taps while either is awaiting.
 */
using System;
using Rg.Plugins.Popup.Pages;
using VisitorUserApp.Abstractions;
using VisitorUserApp.PageModel.Appointment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CancellationPopUpPage : PopupPage
    {
        private AppointmentBookingPageModel _pageModel;
        public AppointmentBookingPageModel PageModel
        {
            get => _pageModel;
            set
            {
                if (Equals(_pageModel, value))
                    return;

                _pageModel = value;
                OnPropertyChanged();
            }
        }

       
        private bool _pressEnabled;
        private bool PressEnabled
        {
            get => _pressEnabled;
            set
            {
                if (_pressEnabled == value)
                    return;

                _pressEnabled = value;
                OnPropertyChanged();
            }
        }

        private int _visitId;
        public int VisitId
        {
            get => _visitId;
            set
            {
                if (_visitId == value)
                    return;

                _visitId = value;
                OnPropertyChanged();
            }
        }

        public CancellationPopUpPage(IVisitService visitService, int visitId)
        {
            
            // Starts true so that the first tap on either button is accepted.
            _pressEnabled = true;
            InitializeComponent();
            VisitId = visitId;
            BindingContext = PageModel = new AppointmentBookingPageModel(visitService);
        }

        private async void Yes_Clicked(object sender, EventArgs e)
        {
            if (PressEnabled == true)
            {
                // Cleared before any await, so a second tap during popping or cancelling fails the
                // check above and does nothing.
                PressEnabled = false;
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                // Navigation follows only a successful cancellation; otherwise the user stays on
                // the page beneath the already closed popup.
                if (await PageModel.RunCancelAsync(VisitId))
                {
                    PageModel.GoToMainPageCommand.Execute(null);
                }
                PressEnabled = true;
            }
        }

        private async void No_Clicked(object sender, EventArgs e)
        {
            if (PressEnabled == true)
            {
                PressEnabled = false;
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                PressEnabled = true;
            }
        }
    }
}

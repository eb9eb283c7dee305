using System.Windows.Input;
using VisitorUserApp.ViewModel.Appointment;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Appointment
{
    /// <summary>
    /// Shown after a booking or order is made; Init receives the RetailAppointmentViewModel that
    /// was booked.
    /// </summary>
    public class SuccessAppointmentPageModel : BasePageModel
    {
        private ICommand _backHomePageCommand;
        public ICommand BackHomePageCommand
        {
            get { return _backHomePageCommand; }
            set
            {
                if (Equals(_backHomePageCommand, value))
                {
                    return;
                }
                _backHomePageCommand = value;
                RaisePropertyChanged(nameof(BackHomePageCommand));
            }
        }

        // "Please wait for Approval" applies to a service booking, which a staff member approves.
        private bool _messageVisibility;
        public bool MessageVisibility
        {
            get { return _messageVisibility; }
            set
            {
                if (_messageVisibility == value)
                {
                    return;
                }
                _messageVisibility = value;
                RaisePropertyChanged(nameof(MessageVisibility));
            }
        }

        public SuccessAppointmentPageModel()
        {
            // The booking pages sit in a modal navigation over the tabs: close it and show the
            // home tab.
            BackHomePageCommand = new Command(() => Device.BeginInvokeOnMainThread(async () =>
            {
                await CoreMethods.PopToRoot(false);
                await CoreMethods.PopModalNavigationService(true);
                if (Application.Current.MainPage is FreshMvvm.FreshTabbedNavigationContainer freshTabbedNavigation)
                {
                    await freshTabbedNavigation.SwitchSelectedRootPageModel<RetailHomePageModel>();
                }
            }));
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            if (initData is RetailAppointmentViewModel appointment)
            {
                MessageVisibility = appointment.IsServiceProduct;
            }
        }
    }
}

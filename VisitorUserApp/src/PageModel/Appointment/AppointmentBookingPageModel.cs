/*
 * Shows one booked visit and the actions available on it. Init takes the appointment passed in by
 * navigation, copies its QR image, turns its time-of-day spans into date-times on today's date,
 * and derives three status flags for the view to bind to. Edit pushes the appointment creation
 * page with the same model marked for editing. Cancel opens a cancellation popup built from the
 * visit service and the appointment id, and RunCancelAsync sends a cancel request for a given
 * visit id. Each property setter raises PropertyChanged only when the value actually changes.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.Page.PopUp;
using VisitorUserApp.ViewModel.Appointment;
using Xamarin.Forms;
using ItemTappedEventArgs = Xamarin.Forms.ItemTappedEventArgs;

namespace VisitorUserApp.PageModel.Appointment
{
    public class AppointmentBookingPageModel : BasePageModel
    {
        #region Properties

        /// <summary>
        /// Starts as an empty model, so bindings have a non-null source before Init replaces it.
        /// </summary>
        private AppointmentViewModel _appointmentModel = new AppointmentViewModel();
        public AppointmentViewModel AppointmentModel
        {
            get => _appointmentModel;
            set
            {
                if (Equals(_appointmentModel, value))
                {
                    return;
                }

                _appointmentModel = value;
                RaisePropertyChanged();
            }
        }

        private Command _cancelBookingCommand;
        public Command CancelBookingCommand
        {
            get => _cancelBookingCommand;
            set
            {
                if (Equals(_cancelBookingCommand, value))
                {
                    return;
                }

                _cancelBookingCommand = value;
                RaisePropertyChanged();
            }
        }

        private Command _editAppointmentCommand;
        public Command EditAppointmentCommand
        {
            get => _editAppointmentCommand;
            set
            {
                if (Equals(_editAppointmentCommand, value))
                {
                    return;
                }

                _editAppointmentCommand = value;
                RaisePropertyChanged();
            }
        }
        
        private Command _goToMainPageCommand;
        public Command GoToMainPageCommand
        {
            get => _goToMainPageCommand;
            set
            {
                if (Equals(_goToMainPageCommand, value))
                {
                    return;
                }

                _goToMainPageCommand = value;
                RaisePropertyChanged();
            }
        }
        
        private bool _isPendingVisit;
        public bool IsPendingVisit
        {
            get => _isPendingVisit;
            set
            {
                if (_isPendingVisit == value)
                {
                    return;
                }

                _isPendingVisit = value;
                RaisePropertyChanged();
            }
        }

        private bool _isOtherStatusVisit;
        public bool IsOtherStatusVisit
        {
            get => _isOtherStatusVisit;
            set
            {
                if (_isOtherStatusVisit == value)
                {
                    return;
                }

                _isOtherStatusVisit = value;
                RaisePropertyChanged();
            }
        }

        private bool _isApprovedVisit;
        public bool IsApprovedVisit
        {
            get => _isApprovedVisit;
            set
            {
                if (_isApprovedVisit == value)
                {
                    return;
                }

                _isApprovedVisit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Copied from the appointment in Init and bound separately from AppointmentModel.
        /// </summary>
        private ImageSource _qRUrl;
        public ImageSource QRUrl
        {
            get => _qRUrl;
            set
            {
                if (Equals(_qRUrl, value))
                {
                    return;
                }

                _qRUrl = value;
                RaisePropertyChanged();
            }
        }
        
        #endregion

        private readonly IVisitService _visitService;
        
        public AppointmentBookingPageModel(IVisitService visitService)
        {
            _visitService = visitService;
            
            // Command does not await these async lambdas, so the edit and cancel handlers use
            // PressEnabled to block overlapping runs.
            CancelBookingCommand = new Command(async () => await CancelBookingAsync());
            EditAppointmentCommand = new Command(async () => await EditAppointmentAsync());
            GoToMainPageCommand = new Command(() => GoToMainPageAsync());
        }

        public override void Init(object appointmentModel)
        {
            // Any argument that is not an AppointmentViewModel, including null, is ignored, and
            // the page keeps showing the default empty model.
            if (appointmentModel != null && appointmentModel is AppointmentViewModel)
            {
                AppointmentModel = (AppointmentViewModel)appointmentModel;

                QRUrl = AppointmentModel.QRUrl;

                // Only the time of day is kept from each span and attached to today's date,
                // whatever day the visit is on. For example, a span of 09:30 becomes today at
                // 09:30.
                AppointmentModel.AppointmentFromTime = DateTime.Today.Add(AppointmentModel.AppointmentFromTimeSpan);
                AppointmentModel.AppointmentToTime = DateTime.Today.Add(AppointmentModel.AppointmentToTimeSpan);

                // The pending and other-status flags are always opposites, and approved implies
                // other-status. An approved visit gives false, true, true and a pending one gives
                // true, false, false.
                IsPendingVisit = AppointmentModel.AppointmentStatus == ViewModel.Appointment.VisitStatus.Pending;
                IsOtherStatusVisit = AppointmentModel.AppointmentStatus != ViewModel.Appointment.VisitStatus.Pending;
                IsApprovedVisit = AppointmentModel.AppointmentStatus == ViewModel.Appointment.VisitStatus.Approved;
            }
        }

        private async Task EditAppointmentAsync()
        {
            // PressEnabled blocks repeated taps while the navigation is awaited and is restored
            // afterwards.
            if (PressEnabled)
            {
                PressEnabled = false;

                // Sets IsEdit on the same model instance that is passed on, so the flag is still
                // set on this page's model after returning.
                AppointmentModel.IsEdit = true;
                await CoreMethods.PushPageModel<CreateAppointmentPageModel>(AppointmentModel);

                PressEnabled = true;
            }
        }

        private async Task CancelBookingAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;

                // The second argument animates the push. PressEnabled comes back once the push
                // completes, not when the popup closes.
                await PopupNavigation.Instance.PushAsync(
                    new CancellationPopUpPage(
                        _visitService,
                        AppointmentModel.AppointmentId
                    ), true);

                PressEnabled = true;
            }
        }

        /// <summary>
        /// Wraps the visit id in a VisitCancelDTO and returns the service's success flag unchanged.
        /// </summary>
        public async Task<bool> RunCancelAsync(int visitId)
        {
            var visit = new VisitCancelDTO
            {
                VisitId = visitId
            };
            return await _visitService.CancelBooking(visit);
        }
    }
}

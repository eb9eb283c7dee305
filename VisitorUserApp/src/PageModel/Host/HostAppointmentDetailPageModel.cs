/*
 * Backs the host's appointment detail page, where a host declines a visit request. Init receives
 * the appointment and records whether it has remarks. The bound reason picker updates
 * SelectedRadioIndex and fires SelectReasonCommand, which turns the index into a preset reason or
 * shows the free-text field. ConfirmCancelCommand then asks for confirmation and builds a decline
 * request from the chosen reason and the appointment id. It sends the request through the visit
 * service, reports the outcome, and returns to the parent page on success.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.Resources.Language;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Host
{
    public class HostAppointmentDetailPageModel : BasePageModel
    {
        private readonly IVisitService _visitService;


        #region Properties
        private VisitAppointmentDTO _selectedAppointmentRequest;
        public VisitAppointmentDTO SelectedAppointmentRequest
        {
            get => _selectedAppointmentRequest;
            set
            {
                if (Equals(_selectedAppointmentRequest, value))
                {
                    return;
                }

                _selectedAppointmentRequest = value;
                RaisePropertyChanged(nameof(SelectedAppointmentRequest));
            }
        }

        /// <summary>
        /// True when the appointment passed to Init has non-empty remarks; Init is the only place
        /// that sets it.
        /// </summary>
        private bool _remarkIsNotBlank;
        public bool RemarkIsNotBlank
        {
            get => _remarkIsNotBlank;
            set
            {
                if (_remarkIsNotBlank == value)
                {
                    return;
                }

                _remarkIsNotBlank = value;
                RaisePropertyChanged(nameof(RemarkIsNotBlank));
            }
        }

        private bool _declineReasonVisibility;

        public bool DeclineReasonVisibility
        {
            get => _declineReasonVisibility;
            set
            {
                if (_declineReasonVisibility == value)
                {
                    return;
                }

                _declineReasonVisibility = value;
                RaisePropertyChanged(nameof(DeclineReasonVisibility));
            }
        }

        private ICommand _confirmCancelCommand;
        public ICommand ConfirmCancelCommand
        {
            get => _confirmCancelCommand;
            set
            {
                if (Equals(_confirmCancelCommand, value))
                {
                    return;
                }

                _confirmCancelCommand = value;
                RaisePropertyChanged(nameof(ConfirmCancelCommand));
            }
        }

        private ICommand _selectReasonCommand;
        public ICommand SelectReasonCommand
        {
            get => _selectReasonCommand;
            set
            {
                if (Equals(_selectReasonCommand, value))
                {
                    return;
                }

                _selectReasonCommand = value;
                RaisePropertyChanged(nameof(SelectReasonCommand));
            }
        }

        /// <summary>
        /// Plain field, not a bindable property, so changing it raises no notification. It stays
        /// null until SelectReason handles index 0 or 1. ConfirmCancelAsync reads null as no reason
        /// chosen and an empty string as "use OtherReason".
        /// </summary>
        public string SelectedRadioButtonReason;

        private bool _otherReasonAvailability;
        public bool OtherReasonAvailability
        {
            get => _otherReasonAvailability;
            set
            {
                if (_otherReasonAvailability == value)
                {
                    return;
                }

                _otherReasonAvailability = value;
                RaisePropertyChanged(nameof(OtherReasonAvailability));
            }
        }

       /// <summary>
       /// -1 means no reason has been picked yet, and SelectReason ignores any negative index.
       /// </summary>
       private int _selectedRadioIndex = -1;
        public int SelectedRadioIndex
        {
            get => _selectedRadioIndex;
            set
            {
                if (_selectedRadioIndex == value)
                {
                    return;
                }

                _selectedRadioIndex = value;
                RaisePropertyChanged(nameof(SelectedRadioIndex));
            }
        }

        private string _otherReason;
        public string OtherReason
        {
            get => _otherReason;
            set 
            {
                if (string.Equals(_otherReason, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _otherReason = value;
                RaisePropertyChanged(nameof(OtherReason));
            }
        }

        #endregion
        public HostAppointmentDetailPageModel(IVisitService visitService)
        {
            _visitService = visitService;

            SelectReasonCommand = new Command(() =>
            {
                SelectReason();
            });

            ConfirmCancelCommand = new Command(async () =>
            {
                await ConfirmCancelAsync();
            });
        }

        /// <summary>
        /// Maps the picked index to a reason. Index 0 stores the preset reason and keeps the
        /// free-text field hidden. Index 1 shows the field and stores an empty string so
        /// ConfirmCancelAsync falls back to OtherReason. Any other index only hides the field and
        /// leaves the earlier reason in place.
        /// </summary>
        private void SelectReason()
        {
            OtherReasonAvailability = false;
            if (SelectedRadioIndex >= 0)
            {
                //Not Available Reason
                if (SelectedRadioIndex == 0)
                {
                    SelectedRadioButtonReason = "Not Available";
                    return;
                }

                //others reason
                if (SelectedRadioIndex == 1)
                {
                    OtherReasonAvailability = true;
                    SelectedRadioButtonReason = "";
                }
            }
        }

        private async Task ConfirmCancelAsync()
        {
            // The alert returns true for the OK button, so dismissing with Cancel ends the method
            // with nothing sent.
            var ifConfirm = await this.CurrentPage.DisplayAlert(AppResources.Alert, "Are you sure to cancel this appointment?", AppResources.OK, AppResources.Cancel);
            if (!ifConfirm)
            {
                return;
            }

            // If nothing was picked the reason is null and DeclineReason is left unset. A preset
            // reason is sent as is. The empty string written for index 1 makes OtherReason the
            // reason, so typed text such as "Out of office" is what gets sent.
            var req = new DeclineVisitDTO();
            if (SelectedRadioButtonReason != null)
            {
                req.DeclineReason = !string.IsNullOrWhiteSpace(SelectedRadioButtonReason) ? SelectedRadioButtonReason.ToString() : OtherReason;
            }

            req.VisitId = SelectedAppointmentRequest.Id.ToString();

            // The service answers with a bool. Only true pops back to the parent page; false keeps
            // the page open so the user can try again.
            var response = await _visitService.HostDeclineRequest(req);
            if (response)
            {
                await this.CurrentPage.DisplayAlert("Success", "Appointment decline", AppResources.OK);
                await NavigateBackToParentAsync();
            }
            else
            {
                await this.CurrentPage.DisplayAlert("Failed", "Something went wrong.Please try again later.", AppResources.OK);
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Only appointment data is taken; any other init data leaves both properties
            // unchanged.
            if (initData is VisitAppointmentDTO)
            {
                SelectedAppointmentRequest = initData as VisitAppointmentDTO;
                RemarkIsNotBlank = !string.IsNullOrEmpty(SelectedAppointmentRequest.Remarks);
            }
        }
    }
}

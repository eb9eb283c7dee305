/*
 * Lets a retail admin pick a staff member for an appointment and approve it. Init keeps the
 * RetailAppointmentViewModel passed as navigation data. Each time the view appears, the staff of
 * that appointment's branch are fetched into StaffList. The select command then sends an approval
 * carrying the appointment id and the chosen staff id. Init must run before the view appears,
 * because both later steps read _vm.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.ViewModel.Appointment;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.RetailAdmin
{
    public class AssignStaffPageModel : BasePageModel
    {
        private readonly IBookingService _bookingService;
        /// <summary>
        /// Set only by Init, and only when the navigation data is a RetailAppointmentViewModel; its
        /// Id feeds the approval and its BranchId feeds the staff fetch.
        /// </summary>
        public RetailAppointmentViewModel _vm;

        #region INotifyProperty
        private ObservableCollection<RetailStaffDTO> _staffList = new ObservableCollection<RetailStaffDTO>();
        public ObservableCollection<RetailStaffDTO> StaffList
        {
            get { return _staffList; }
            set
            {
                if (object.Equals(StaffList, value)) return;
                _staffList = value;
                RaisePropertyChanged(nameof(StaffList));
            }
        }

        private RetailStaffDTO _selectedStaff;
        public RetailStaffDTO SelectedStaff
        {
            get { return _selectedStaff; }
            set
            {
                if (object.Equals(_selectedStaff, value)) return;
                _selectedStaff = value;
                RaisePropertyChanged(nameof(SelectedStaff));
            }
        }

        private ICommand _selectStaffCommand;
        public ICommand SelectStaffCommand
        {
            get { return _selectStaffCommand; }
            set
            {
                if (object.Equals(_selectStaffCommand, value)) return;
                _selectStaffCommand = value;
                RaisePropertyChanged(nameof(SelectStaffCommand));
            }
        }
        #endregion


        public AssignStaffPageModel(IBookingService bookingService)
        {
            _bookingService = bookingService;
            SelectStaffCommand = new Command(async () => await SelectStaffAsync());
        }

        /// <summary>
        /// Approves the appointment with the picked staff member assigned, then returns to the
        /// manager, which reloads its lists as it appears.
        /// </summary>
        private async Task SelectStaffAsync()
        {
            if (PressEnabled)
            {
                // PressEnabled acts as a guard, so a second tap while the request is pending is
                // ignored.
                PressEnabled = false;
                // SelectedStaff must already be set by the view; its id is sent as a string.
                AppointmentActionDTO dto = new AppointmentActionDTO { Status = AppointmentStatus.Approved, AppointmentId = _vm.Id, AssignedStaffId = SelectedStaff.Id.ToString() };
                if (await _bookingService.ApproveOrRejectAppointment(dto))
                {
                    // The page is popped only when the service reports success; on false the user
                    // stays here and can pick again.
                    await CoreMethods.PopPageModel();
                }
                // Restored whether or not the approval succeeded, so the command can be used
                // again.
                PressEnabled = true;
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            if(initData is RetailAppointmentViewModel)
            {
                _vm = initData as RetailAppointmentViewModel;
            }
        }

        protected async override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // This runs on every appearance, so coming back to this page fetches the list again.
            await GetStaffs();
        }

        private async Task GetStaffs()
        {
            // Clearing first empties the bound list while the request is pending.
            StaffList.Clear();
            var result = await _bookingService.GetStaffByBranchId(_vm.BranchId);
            // The collection is replaced as a whole, which raises one StaffList change notice
            // instead of one per added item.
            StaffList = new ObservableCollection<RetailStaffDTO>(result);
        }
    }
}

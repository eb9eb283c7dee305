/*
 * Loads the signed-in staff member's appointments from the booking service and shows them in two
 * lists, pending requests and approved appointments, each grouped by the day they start.
 * GetAppointmentDataAsync runs every time the view appears and again after each successful approve
 * or reject, so the lists always reflect the service's latest data. Approve and reject send an
 * AppointmentActionDTO with the chosen status, and the assign command opens AssignStaffPageModel
 * with the tapped appointment. Tapping a row opens a client profile popup. Every action goes
 * through the shared PressEnabled flag, so only one of them runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Plugin.Calendar.Models;
using Rg.Plugins.Popup.Extensions;
using VisitorUserApp.Abstractions;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.ViewModel.Booking;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.RetailAdmin
{
    public class AppointmentManagerPageModel : BasePageModel
    {
        /// <summary>
        /// Injected through the constructor and used for three things: fetching appointments,
        /// approving them and rejecting them.
        /// </summary>
        private readonly IBookingService _bookingService;
        #region ICommands

        /// <summary>
        /// The loader clears this instance in place and then swaps in a new one, so bound lists see
        /// an empty list while data is loading.
        /// </summary>
        private ObservableCollection<AppointmentDateGroup>
            _requestAppointments = new ObservableCollection<AppointmentDateGroup>();

        public ObservableCollection<AppointmentDateGroup> RequestAppointments
        {
            get => _requestAppointments;
            set
            {
                // Skips the change notification when the same instance is assigned again, so
                // bindings are not refreshed for nothing.
                if (Equals(RequestAppointments, value))
                {
                    return;
                }

                _requestAppointments = value;
                RaisePropertyChanged(nameof(RequestAppointments));
            }
        }
        private ObservableCollection<AppointmentDateGroup>
            _approvedAppointments = new ObservableCollection<AppointmentDateGroup>();

        public ObservableCollection<AppointmentDateGroup> ApprovedAppointments
        {
            get => _approvedAppointments;
            set
            {
                if (Equals(ApprovedAppointments, value))
                {
                    return;
                }

                _approvedAppointments = value;
                RaisePropertyChanged(nameof(ApprovedAppointments));
            }
        }

        /// <summary>
        /// The command parameter must be a RetailAppointmentViewModel, because the constructor
        /// casts it to that type directly.
        /// </summary>
        private ICommand _goToStaffSelectionCommand;
        public ICommand GoToStaffSelectionCommand
        {
            get => _goToStaffSelectionCommand;
            set
            {
                if (Equals(_goToStaffSelectionCommand, value))
                {
                    return;
                }

                _goToStaffSelectionCommand = value;
                RaisePropertyChanged(nameof(GoToStaffSelectionCommand));
            }
        }

        private ICommand _approveAppointmentCommand;
        public ICommand ApproveAppointmentCommand
        {
            get => _approveAppointmentCommand;
            set
            {
                if (Equals(_approveAppointmentCommand, value))
                {
                    return;
                }

                _approveAppointmentCommand = value;
                RaisePropertyChanged(nameof(ApproveAppointmentCommand));
            }
        }
        private ICommand _rejectAppointmentCommand;
        public ICommand RejectAppointmentCommand
        {
            get => _rejectAppointmentCommand;
            set
            {
                if (Equals(_rejectAppointmentCommand, value))
                {
                    return;
                }

                _rejectAppointmentCommand = value;
                RaisePropertyChanged(nameof(RejectAppointmentCommand));
            }
        }

        private ICommand _selectRequestCommand;
        public ICommand SelectRequestCommand
        {
            get => _selectRequestCommand;
            set
            {
                if (Equals(_selectRequestCommand, value))
                {
                    return;
                }

                _selectRequestCommand = value;
                RaisePropertyChanged(nameof(SelectRequestCommand));
            }
        }

        private ICommand _selectApprovedCommand;
        public ICommand SelectApprovedCommand
        {
            get => _selectApprovedCommand;
            set
            {
                if (Equals(_selectApprovedCommand, value))
                {
                    return;
                }

                _selectApprovedCommand = value;
                RaisePropertyChanged(nameof(SelectApprovedCommand));
            }
        }

        /// <summary>
        /// Bound to the tapped row in the request list; SelectRequestAsync sets it back to null
        /// once the popup has been pushed.
        /// </summary>
        private RetailAppointmentViewModel _selectedRequest;
        public RetailAppointmentViewModel SelectedRequest
        {
            get => _selectedRequest;
            set
            {
                if (Equals(_selectedRequest, value))
                {
                    return;
                }

                _selectedRequest = value;
                RaisePropertyChanged(nameof(SelectedRequest));
            }
        }
        private RetailAppointmentViewModel _selectedApproved;
        public RetailAppointmentViewModel SelectedApproved
        {
            get => _selectedApproved;
            set
            {
                if (Equals(_selectedApproved, value))
                {
                    return;
                }

                _selectedApproved = value;
                RaisePropertyChanged(nameof(SelectedApproved));
            }

        }
        #endregion
        /// <summary>
        /// The three appointment commands take the row's view model as their parameter. The two
        /// select commands take no parameter and read SelectedRequest or SelectedApproved instead.
        /// </summary>
        public AppointmentManagerPageModel(IBookingService bookingService)
        {
            _bookingService = bookingService;

            GoToStaffSelectionCommand = new Command(async (SelectedAppointment) => await GoToStaffSelectionAsync((RetailAppointmentViewModel)SelectedAppointment));

            ApproveAppointmentCommand = new Command(async (SelectedAppointment) => await ApproveAppointmentAsync((RetailAppointmentViewModel)SelectedAppointment));

            RejectAppointmentCommand = new Command(async (SelectedAppointment) => await RejectAppointmentAsync((RetailAppointmentViewModel)SelectedAppointment));

            SelectRequestCommand = new Command(async () => await SelectRequestAsync());

            SelectApprovedCommand = new Command(async () => await SelectApprovedAsync());
        }

        /// <summary>
        /// Does nothing when there is no selection or another action is already running; in that
        /// second case the selection is left as it is.
        /// </summary>
        private async Task SelectApprovedAsync()
        {
            if (SelectedApproved == null)
            {
                return;
            }

            if (!PressEnabled)
            {
                return;
            }

            // Clearing PressEnabled before the await means a second tap during navigation is
            // ignored instead of opening another popup.
            PressEnabled = false;
            await CurrentPage.Navigation.PushPopupAsync(new Page.RetailAdmin.ClientProfilePopupPage(SelectedApproved));
            // Resetting the selection lets the same row be tapped again later, since a list does
            // not report a selection that has not changed.
            SelectedApproved = null;
            PressEnabled = true;
        }
        /// <summary>
        /// Works like SelectApprovedAsync but for the pending-request list, and it opens the same
        /// ClientProfilePopupPage.
        /// </summary>
        private async Task SelectRequestAsync()
        {
            if (SelectedRequest == null)
            {
                return;
            }

            if (!PressEnabled)
            {
                return;
            }

            PressEnabled = false;
            await CurrentPage.Navigation.PushPopupAsync(new Page.RetailAdmin.ClientProfilePopupPage(SelectedRequest));
            SelectedRequest = null;
            PressEnabled = true;
        }
        /// <summary>
        /// Sends a Rejected status for the appointment's Id. The lists are reloaded only when the
        /// service reports success; on failure they stay unchanged.
        /// </summary>
        private async Task RejectAppointmentAsync(RetailAppointmentViewModel vm)
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                AppointmentActionDTO dto = new AppointmentActionDTO { Status = AppointmentStatus.Rejected, AppointmentId = vm.Id };
                // Approve and reject share this one service call; only the Status in the DTO tells
                // them apart.
                var success = await _bookingService.ApproveOrRejectAppointment(dto);
                if (success)
                {
                    await GetAppointmentDataAsync();
                }
                PressEnabled = true;
            }
        }

        private async Task ApproveAppointmentAsync(RetailAppointmentViewModel vm)
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // Uses the same call as rejection but with the Approved status. A reloaded
                // approved item moves from the request list to the approved list, because the
                // loader sorts items by status.
                AppointmentActionDTO dto = new AppointmentActionDTO { Status = AppointmentStatus.Approved, AppointmentId = vm.Id };
                var success = await _bookingService.ApproveOrRejectAppointment(dto);
                if (success)
                {
                    await GetAppointmentDataAsync();
                }
                PressEnabled = true;
            }
        }

        /// <summary>
        /// Reloads on every appearance, including a return from the staff assignment page, so a
        /// newly assigned staff member shows up without a manual refresh.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            await GetAppointmentDataAsync();
        }

        /// <summary>
        /// Hands the whole view model to AssignStaffPageModel as its init data, and holds
        /// PressEnabled off until the push has finished.
        /// </summary>
        private async Task GoToStaffSelectionAsync(RetailAppointmentViewModel appointment)
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                await CoreMethods.PushPageModel<AssignStaffPageModel>(appointment);
                PressEnabled = true;
            }
        }
        /// <summary>
        /// Rebuilds both lists from scratch on each call. Every appointment becomes a
        /// RetailAppointmentViewModel, goes to one list by its status, and is then grouped by its
        /// start date.
        /// </summary>
        public async Task GetAppointmentDataAsync()
        {
            using (UserDialogs.Instance.Loading(Resources.Language.AppResources.Loading))//menjalankan loading
            {
                // Both lists are cleared before the fetch, so a stale list is never shown next to
                // new data.
                ApprovedAppointments.Clear();
                RequestAppointments.Clear();
                var appointments = await _bookingService.GetAppointmentByStaffSub();

                // When the service returns no appointments, both lists stay empty from the clear
                // above.
                if (appointments.Count > 0)
                {
                    List<RetailAppointmentViewModel> execludedAppointments = new List<RetailAppointmentViewModel>();
                    List<RetailAppointmentViewModel> execludedAppointments2 = new List<RetailAppointmentViewModel>();

                    foreach (var appointment in appointments)
                    {
                        // ServicesOrdered shows only the first product's name, or null when there
                        // are none. ApproveButtonName reads "Assign" when the appointment has no
                        // staff yet, which ties that button to the staff assignment step.
                        RetailAppointmentViewModel model = new RetailAppointmentViewModel
                        {
                            CreatedAt = Utils.SetNotificationDurationText(appointment.CreatedAt),
                            CustomerName = appointment.Appointer.FirstName,
                            CustomerPhotoUrl = $"https://mediastorage.example/{appointment.Appointer.ProfileImageUrl}",
                            Phone = appointment.Appointer.Phone,
                            Id = appointment.Id,
                            Location = appointment.Location,
                            Remarks = appointment.Remarks,
                            StartTime = appointment.StartTime,
                            EndTime = appointment.EndTime,
                            AppointmentStatus = appointment.AppointmentStatus,
                            Status = appointment.AppointmentStatus.ToString(),
                            ServicesOrdered = appointment.Products.FirstOrDefault()?.Name,
                            ApproveButtonName = appointment.Staff == null ? "Assign" : "Approve",
                            BranchId = appointment.BranchId,

                            Staff = new RetailStaffViewModel()
                        };
                        // Staff is always created as a non-null view model, but its fields are
                        // filled only when the appointment has a staff member; the numeric staff
                        // Id is stored as a string.
                        if (appointment.Staff != null)
                        {
                            model.Staff.Id = appointment.Staff.Id.ToString();
                            model.Staff.JobTitle = appointment.Staff.JobTitle;
                            model.Staff.Name = appointment.Staff.Name;
                            model.Staff.PhotoUrl = appointment.Staff.PhotoUrl;
                        }


                        // Only Pending and Approved appointments are kept; any other status, such
                        // as Rejected, is left out of both lists.
                        if (appointment.AppointmentStatus == AppointmentStatus.Pending)
                        {
                            execludedAppointments.Add(model);
                        }
                        else if (appointment.AppointmentStatus == AppointmentStatus.Approved)
                        {
                            execludedAppointments2.Add(model);
                        }
                    }
                    // Each list is built into a new collection and assigned only once it is
                    // complete, so the UI gets one replacement rather than a change for every
                    // group.
                    ObservableCollection<AppointmentDateGroup> reqAppointmentsCollection = new ObservableCollection<AppointmentDateGroup>();
                    ObservableCollection<AppointmentDateGroup> appAppointmentsCollection = new ObservableCollection<AppointmentDateGroup>();
                    //GROUPING >>>
                    foreach (IGrouping<DateTime, RetailAppointmentViewModel> grp in execludedAppointments.GroupBy(x => x.StartTime.Value.Date).ToList())
                    {
                        // Grouping uses StartTime.Value.Date, so every kept appointment needs a
                        // StartTime. Groups keep the order in which their dates first appear:
                        // appointments on days A, B and A give two groups, A with two items first,
                        // then B. The header is the date formatted as "dd MMM yyyy".
                        reqAppointmentsCollection.Add(new AppointmentDateGroup(grp.Key.ToString("dd MMM yyyy"), grp.ToList()));
                    }
                    RequestAppointments = reqAppointmentsCollection;

                    foreach (IGrouping<DateTime, RetailAppointmentViewModel> grp in execludedAppointments2.GroupBy(x => x.StartTime.Value.Date).ToList())
                    {
                        appAppointmentsCollection.Add(new AppointmentDateGroup(grp.Key.ToString("dd MMM yyyy"), grp.ToList()));
                    }
                    ApprovedAppointments = appAppointmentsCollection;
                }

                // The loading dialog is hidden explicitly here, and the using block also disposes
                // it when the block ends.
                UserDialogs.Instance.HideLoading();//menutup loading

            }

        }





    }
}

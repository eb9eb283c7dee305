/*
 * Backs a page that shows one existing visit appointment and lets the user change its dates,
 * times, reason and remark, or cancel the visit. Init receives an AppointmentViewModel, copies its
 * values into bindable properties, and sets the title and button visibility from the visit status.
 * It also starts loading the visit reasons if none are held yet. Commands built in the constructor
 * route taps to methods that focus the page's pickers, open a reason choice dialog, or send update
 * and cancel requests through the visit service. Both requests read the view model stored by Init,
 * so without it they throw inside their try blocks and end in the failure alert.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Plugin.Calendar.Models;
using Rg.Plugins.Popup.Services;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.Page.Appointment;
using VisitorUserApp.Page.PopUp;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Appointment;
using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace VisitorUserApp.PageModel.Appointment
{
    public class EditAppointmentPageModel : BasePageModel
    {
        /// <summary>
        /// Supplies the visit reasons and performs the update and cancel calls; each call returns a
        /// success flag that picks between the approval popup and the failure alert.
        /// </summary>
        private readonly IVisitService _visitService;
        private readonly ISecurityTokenDataStore _securityTokenStore;
        private ICommand popTimePickerFromCommand;
        private ICommand popTimePickerToCommand;
        private ICommand popDatePickerFromCommand;
        private ICommand popDatePickerToCommand;
        private ICommand getVisitReasonsCommand;
        private ICommand selectVisitReasonCommand;
        private ICommand editCommand;
        private ICommand cancelCommand;


        private DateTime fromDate;
        private DateTime toDate;
        private TimeSpan fromTime;
        private TimeSpan toTime;
        private string companyName;
        private string hostName;
        private string selectedHostId = "";
        private string visitReason;
        private string remark;
        private List<string> visitReasons = new List<string>();
        /// <summary>
        /// Every bindable property below follows the same pattern: the setter returns early when
        /// the new value equals the stored one, so the change notification is raised only for real
        /// changes.
        /// </summary>
        public ICommand PopTimePickerFromCommand
        {
            get => popTimePickerFromCommand;
            set
            {
                if (Equals(popTimePickerFromCommand, value))
                {
                    return;
                }
                popTimePickerFromCommand = value;
                RaisePropertyChanged(nameof(PopTimePickerFromCommand));
            }
        }

        public ICommand PopTimePickerToCommand
        {
            get => popTimePickerToCommand;
            set
            {
                if (Equals(popTimePickerToCommand, value))
                {
                    return;
                }
                popTimePickerToCommand = value;
                RaisePropertyChanged(nameof(PopTimePickerToCommand));
            }
        }
        public ICommand PopDatePickerFromCommand
        {
            get => popDatePickerFromCommand;
            set
            {
                if (Equals(popDatePickerFromCommand, value))
                {
                    return;
                }
                popDatePickerFromCommand = value;
                RaisePropertyChanged(nameof(PopDatePickerFromCommand));
            }
        }

        public ICommand PopDatePickerToCommand
        {
            get => popDatePickerToCommand;
            set
            {
                if (Equals(popDatePickerToCommand, value))
                {
                    return;
                }
                popDatePickerToCommand = value;
                RaisePropertyChanged(nameof(PopDatePickerToCommand));
            }
        }

        public ICommand GetVisitReasonsCommand
        {
            get => getVisitReasonsCommand;
            set
            {
                if (Equals(getVisitReasonsCommand, value))
                {
                    return;
                }
                getVisitReasonsCommand = value;
                RaisePropertyChanged(nameof(GetVisitReasonsCommand));
            }
        }
        public ICommand SelectVisitReasonCommand
        {
            get => selectVisitReasonCommand;
            set
            {
                if (Equals(selectVisitReasonCommand, value))
                {
                    return;
                }
                selectVisitReasonCommand = value;
                RaisePropertyChanged(nameof(SelectVisitReasonCommand));
            }
        }
        public ICommand EditCommand
        {
            get => editCommand;
            set
            {
                if (Equals(editCommand, value))
                {
                    return;
                }
                editCommand = value;
                RaisePropertyChanged(nameof(EditCommand));
            }
        }
        public ICommand CancelCommand
        {
            get => cancelCommand;
            set
            {
                if (Equals(cancelCommand, value))
                {
                    return;
                }
                cancelCommand = value;
                RaisePropertyChanged(nameof(CancelCommand));
            }
        }

        /// <summary>
        /// Holds only the calendar date. The time of day lives in FromTime, and EditAsync joins the
        /// two when it builds the request.
        /// </summary>
        public DateTime FromDate
        {
            get => fromDate;
            set
            {
                if (DateTime.Equals(fromDate, value))
                {
                    return;
                }
                fromDate = value;
                RaisePropertyChanged(nameof(FromDate));
            }
        }

        public DateTime ToDate
        {
            get => toDate;
            set
            {
                if (DateTime.Equals(toDate, value))
                {
                    return;
                }
                toDate = value;
                RaisePropertyChanged(nameof(ToDate));
            }
        }

        public TimeSpan FromTime
        {
            get => fromTime;
            set
            {
                if (TimeSpan.Equals(fromTime, value))
                {
                    return;
                }
                fromTime = value;
                RaisePropertyChanged(nameof(FromTime));
            }
        }

        public TimeSpan ToTime
        {
            get => toTime;
            set
            {
                if (TimeSpan.Equals(toTime, value))
                {
                    return;
                }
                toTime = value;
                RaisePropertyChanged(nameof(ToTime));
            }
        }

        /// <summary>
        /// Filled from the appointment in Init for display. EditAsync sends the company and host
        /// taken from _vm, not these two properties.
        /// </summary>
        public string CompanyName
        {
            get => companyName;
            set
            {
                if (String.Equals(companyName, value, StringComparison.Ordinal))
                {
                    return;
                }
                companyName = value;
                RaisePropertyChanged(nameof(CompanyName));
            }
        }

        public string HostName
        {
            get => hostName;
            set
            {
                if (String.Equals(hostName, value, StringComparison.Ordinal))
                {
                    return;
                }
                hostName = value;
                RaisePropertyChanged(nameof(HostName));
            }
        }

        public string SelectedHostId
        {
            get => selectedHostId;
            set
            {
                if (String.Equals(selectedHostId, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedHostId = value;
                RaisePropertyChanged(nameof(SelectedHostId));
            }
        }
        public string VisitReason
        {
            get => visitReason;
            set
            {
                if (String.Equals(visitReason, value, StringComparison.Ordinal))
                {
                    return;
                }
                visitReason = value;
                RaisePropertyChanged(nameof(VisitReason));
            }
        }
        public string Remark
        {
            get => remark;
            set
            {
                if (String.Equals(remark, value, StringComparison.Ordinal))
                {
                    return;
                }
                remark = value;
                RaisePropertyChanged(nameof(Remark));
            }
        }

        /// <summary>
        /// Equals compares list references, so assigning a new list always notifies, even with the
        /// same contents. Adding items to the existing list in place does not notify.
        /// </summary>
        public List<string> VisitReasons
        {
            get => visitReasons;
            set
            {
                if (Equals(VisitReasons, value))
                {
                    return;
                }
                visitReasons = value;
                RaisePropertyChanged(nameof(VisitReasons));
            }
        }

        /// <summary>
        /// Set only by Init. The edit and cancel requests read the appointment id, company and host
        /// from it.
        /// </summary>
        private AppointmentViewModel _vm;
        private bool cancelButtonVisibility;
        private bool updateButtonVisibility;

        /// <summary>
        /// Each command is created once and only forwards to a private method. The async lambdas
        /// start their task and return at once, so Execute returns before the work finishes.
        /// </summary>
        public EditAppointmentPageModel(IVisitService visitService, ISecurityTokenDataStore securityTokenDataStore)
        {
            _visitService = visitService;
            _securityTokenStore = securityTokenDataStore;

            PopTimePickerFromCommand = new Command(() =>
            {
                PopUpTimePickerFrom();
            });
            PopTimePickerToCommand = new Command(() =>
            {
                PopUpTimePickerTo();
            });
            PopDatePickerFromCommand = new Command(() =>
            {
                PopUpDatePickerFrom();
            });
            PopDatePickerToCommand = new Command(() =>
            {
                PopUpDatePickerTo();
            });
            GetVisitReasonsCommand = new Command(async () =>
            {
                await GetVisitReasonsAsync();
            });

            SelectVisitReasonCommand = new Command(async () =>
            {
                await SelectVisitReasonAsync();
            });
            EditCommand = new Command(async () =>
            {
                await EditAsync();
            });
            CancelCommand = new Command(async () =>
            {
                await CancelAppointmentAsync();
            });
        }

        private async Task CancelAppointmentAsync()
        {
            // PressEnabled blocks a second tap while a request is in flight. It is set back to
            // true when the request finishes, even if the service call throws.
            if (PressEnabled)
            {
                PressEnabled = false;
                try
                {
                    // Disposing the loading handle at the end of the using block closes the
                    // indicator, also when an exception leaves the block early.
                    using (UserDialogs.Instance.Loading(AppResources.Loading))
                    {
                        // The cancel request carries only the appointment id; none of the edited
                        // fields are sent.
                        var dto = new VisitCancelDTO
                        {
                            VisitId = _vm.AppointmentId
                        };
                        // A true result pushes the approval popup animated; false shows an alert
                        // and leaves the page as it is.
                        var result = await _visitService.CancelBooking(dto);
                        if (result)
                        {
                            await PopupNavigation.Instance.PushAsync(new UpdateApprovalPopUpPage(), true);
                        }
                        else
                        {
                            await CurrentPage.DisplayAlert(AppResources.Alert,"Fail to update visit", AppResources.OK);
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                }
                catch (Exception)
                {
                    await CurrentPage.DisplayAlert(AppResources.Alert,"Fail to update visit", AppResources.OK);
                }
                finally
                {
                    PressEnabled = true;
                }
            }
        }

        /// <summary>
        /// Uses the same PressEnabled guard as CancelAppointmentAsync, so a second tap during the
        /// request is ignored and the flag is restored in finally.
        /// </summary>
        private async Task EditAsync()
        {
          
            if (PressEnabled)
            {
                PressEnabled = false;
                try
                {
                    using (UserDialogs.Instance.Loading(AppResources.Loading))
                    {
                        var dto = new EditVisitDTO();
                        var visitModel = new VisitAppointmentDTO();
                        // Remark, reason, dates and times come from the bound properties the user
                        // may have changed. Company, host and id are copied from the original
                        // appointment.
                        visitModel.Remarks = Remark;
                        visitModel.CompanyName = _vm.CompanyVisit;
                        visitModel.Hostname = _vm.PersonToVisit;
                        // Adds the picked time to midnight of the picked day; for example,
                        // FromTime 09:30 gives 09:30 on that day. ToUniversalTime then converts a
                        // Local or Unspecified value from local time and leaves a Utc value
                        // unchanged.
                        visitModel.DateTimeFrom = FromDate.Date.Add(FromTime).ToUniversalTime();
                        visitModel.DateTimeTo = ToDate.Date.Add(ToTime).ToUniversalTime();
                        visitModel.VisitReason = VisitReason;
                        visitModel.Id = _vm.AppointmentId;
                        // The user identifier is read from the token store on every edit rather
                        // than held in a field.
                        dto.UserSub =await _securityTokenStore.GetUserSubAsync();
                        dto.Visit = visitModel;
                        // The company id comes from the app-wide constant, not from the
                        // appointment.
                        dto.CompanyId = Constants.CompanyId.ToString();
                        var result = await _visitService.UpdateVisit(dto);
                        if (result)
                        {
                            await PopupNavigation.Instance.PushAsync(new UpdateApprovalPopUpPage(), true);

                        }
                        else
                        {
                             await CurrentPage.DisplayAlert(AppResources.Alert,"Fail to update visit", AppResources.OK);
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                }
                catch (Exception)
                {
                    await CurrentPage.DisplayAlert(AppResources.Alert,"Fail to update visit", AppResources.OK);
                }
                finally
                {
                    PressEnabled = true;
                }
            }
        }

        /// <summary>
        /// If initData is not an AppointmentViewModel, every field keeps its earlier or default
        /// value, but the reason list is still fetched when empty.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            if (initData is AppointmentViewModel model)
            {
                _vm = model;
                // Only a Pending visit is titled as editable; every other status gets the
                // read-only title.
                Title = model.AppointmentStatus == VisitStatus.Pending ? "Edit Appointment" : "Appointment Details";
                // Cancel is offered for Pending and Approved visits, update only for Pending.
                // UpdateButtonVisibility also gates SelectVisitReasonAsync, so the reason cannot
                // be changed on other statuses.
                CancelButtonVisibility = model.AppointmentStatus == VisitStatus.Pending || model.AppointmentStatus == VisitStatus.Approved;
                UpdateButtonVisibility = model.AppointmentStatus == VisitStatus.Pending;
                // The Date calls drop the time part, because the times are kept in the separate
                // TimeSpan properties.
                FromDate = model.AppointmentFromDateTime.Date;
                ToDate = model.AppointmentToDateTime.Date;
                FromTime = model.AppointmentFromTimeSpan;
                ToTime = model.AppointmentToTimeSpan;
                VisitReason = model.AppointmentReason;
                Remark = model.Remarks;
                CompanyName = model.CompanyVisit;
                HostName = model.PersonToVisit;
            }
            // Fetches only when the list is empty, so a page model that is initialised again keeps
            // its earlier list. Init returns before the fetch completes.
            if (VisitReasons.Count == 0)
            {
                GetVisitReasonsCommand.Execute(null);
            }
        }

        public bool CancelButtonVisibility
        {
            get => cancelButtonVisibility;
            set
            {
                if (cancelButtonVisibility == value)
                {
                    return;
                }
                cancelButtonVisibility = value;
                RaisePropertyChanged(nameof(CancelButtonVisibility));
            }
        }

        public bool UpdateButtonVisibility
        {
            get => updateButtonVisibility;
            set
            {
                if (updateButtonVisibility == value)
                {
                    return;
                }
                updateButtonVisibility = value;
                RaisePropertyChanged(nameof(UpdateButtonVisibility));
            }
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {

            base.ViewIsAppearing(sender, e);
        }

        /// <summary>
        /// Replaces the whole list with the service result, which raises the VisitReasons change
        /// notification.
        /// </summary>
        private async Task GetVisitReasonsAsync()
        {
            VisitReasons = await _visitService.GetVisitReasons();
        }
        /// <summary>
        /// This and the three picker methods below do nothing unless the current page is an
        /// EditAppointmentPage. They then give focus to the matching control the page exposes as a
        /// field.
        /// </summary>
        private void PopUpDatePickerTo()
        {
            if (CurrentPage is not EditAppointmentPage page)
            {
                return;
            }
            page._datePickerTo.Focus();
        }
        private void PopUpDatePickerFrom()
        {
            if (CurrentPage is not EditAppointmentPage page)
            {
                return;
            }
            page._datePickerFrom.Focus();
        }

        private void PopUpTimePickerTo()
        {
            if (CurrentPage is not  EditAppointmentPage page)
            {
                return;
            }
            page._timePickerTo.Focus();
        }
        private void PopUpTimePickerFrom()
        {
            if (CurrentPage is not EditAppointmentPage page)
            {
                return;
            }
            page._timePickerFrom.Focus();
        }

        /// <summary>
        /// Returns early for visits that cannot be updated, and when the current page is not an
        /// EditAppointmentPage whose reason label it must write.
        /// </summary>
        private async Task SelectVisitReasonAsync()
        {
            if (!UpdateButtonVisibility) { return; }
            if (CurrentPage is not EditAppointmentPage page)
            {
                return;
            }
            var selected = -1;
            // Gives the index of the current reason for preselection, or -1 when it is not in the
            // list. For example, with the list A, B and a current reason of B, it gives 1.
            var visitReasonId =
                VisitReasons.FindIndex(x => x == VisitReason);
            selected = await MaterialDialog.Instance.SelectChoiceAsync("Choose your Reason", VisitReasons,
                visitReasonId, "Ok", "Cancel", null);
            // Only a non-negative index counts as a choice; a negative result leaves the reason
            // and the label unchanged.
            if (selected >= 0)
            {
                // Writes the label directly and also sets VisitReason, so both the shown text and
                // the value EditAsync sends hold the chosen reason.
                page._reasonVisit.TextColor = Color.Black;
                page._reasonVisit.Text = VisitReasons[selected];
                VisitReason = VisitReasons[selected];
            }
        }
    }
}

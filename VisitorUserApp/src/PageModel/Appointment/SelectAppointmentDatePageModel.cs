/*
 * Lets the user pick a date and, when Utils.GetAppointmentSlotOption() is true, a timeslot for the
 * appointment received in Init, then pushes AppointmentConfirmationPageModel with it. Slots are
 * fetched when the view appears showing today and when SelectDateCommand runs. The fetch asks for
 * the chosen staff member's slots when Appointment.Staff has an Id, otherwise for branch-wide
 * slots, drops slots already past and replaces Timeslots and ActionText. With the option off, no
 * fetch happens, NextButtonVisibility is true and SelectDefaultTimeCommand uses SelectedDate
 * itself as the start time. Init must set Appointment before either path runs, since both
 * dereference it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.Page.Appointment;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.ViewModel.Appointment;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Appointment
{
    public class SelectAppointmentDatePageModel : VisitorUserApp.PageModel.BasePageModel
    {
        private readonly ICompanyService _companyService;

        /// <summary>
        /// Starts at the current year and month; nothing in this class changes either afterwards.
        /// </summary>
        private int _displayYear = DateTime.Now.Year;
        public int DisplayYear
        {
            get => _displayYear;
            set
            {
                if (_displayYear == value)
                {
                    return;
                }

                _displayYear = value;
                RaisePropertyChanged(nameof(DisplayYear));
            }
        }

        private int _displayMonth = DateTime.Now.Month;
        public int DisplayMonth
        {
            get => _displayMonth;
            set
            {
                if (_displayMonth == value)
                {
                    return;
                }

                _displayMonth = value;
                RaisePropertyChanged(nameof(DisplayMonth));
            }
        }


        private RetailAppointmentViewModel _appointment;

        public RetailAppointmentViewModel Appointment
        {
            get => _appointment;
            set
            {
                if (Equals(_appointment, value))
                {
                    return;
                }

                _appointment = value;
                RaisePropertyChanged(nameof(Appointment));
            }
        }

        private StaffAvailabilityResponse _selectedTimeSlot;

        public StaffAvailabilityResponse SelectedTimeSlot
        {
            get => _selectedTimeSlot;
            set
            {
                if (Equals(_selectedTimeSlot, value))
                {
                    return;
                }

                _selectedTimeSlot = value;
                RaisePropertyChanged(nameof(SelectedTimeSlot));
            }
        }

        private ICommand _selectDateCommand;

        public ICommand SelectDateCommand
        {
            get => _selectDateCommand;
            set
            {
                if (Equals(_selectDateCommand, value))
                {
                    return;
                }

                _selectDateCommand = value;
                RaisePropertyChanged(nameof(SelectDateCommand));
            }
        }

        private ICommand _selectTimeslotCommand;

        public ICommand SelectTimeslotCommand
        {
            get => _selectTimeslotCommand;
            set
            {
                if (Equals(_selectTimeslotCommand, value))
                {
                    return;
                }

                _selectTimeslotCommand = value;
                RaisePropertyChanged(nameof(SelectTimeslotCommand));
            }
        }


        private ICommand _selectDefaultTimeCommand;

        public ICommand SelectDefaultTimeCommand
        {
            get => _selectDefaultTimeCommand;
            set
            {
                if (Equals(_selectDefaultTimeCommand, value))
                {
                    return;
                }

                _selectDefaultTimeCommand = value;
                RaisePropertyChanged(nameof(SelectDefaultTimeCommand));
            }
        }

        private DateTime _selectedDate = DateTime.Now;

        public DateTime SelectedDate
        {
            get => _selectedDate;
            set
            {
                if (_selectedDate.Equals(value))
                {
                    return;
                }

                _selectedDate = value;
                RaisePropertyChanged(nameof(SelectedDate));
            }
        }

        private string _actionText;

        public string ActionText
        {
            get => _actionText;
            set
            {
                if (string.Equals(_actionText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _actionText = value;
                RaisePropertyChanged(nameof(ActionText));
            }
        }

        /// <summary>
        /// The getter never returns null because the field starts as an empty collection, which
        /// lets the fetch methods call Clear before their first replacement.
        /// </summary>
        private ObservableCollection<StaffAvailabilityResponse> _timeslots =
            new ObservableCollection<StaffAvailabilityResponse>();

        public ObservableCollection<StaffAvailabilityResponse> Timeslots
        {
            get => _timeslots;
            set
            {
                // ObservableCollection uses reference equality, so assigning a freshly built
                // collection always raises the change, even when its items match the old ones.
                if (Equals(Timeslots, value))
                {
                    return;
                }

                _timeslots = value;
                RaisePropertyChanged(nameof(Timeslots));
            }
        }

        /// <summary>
        /// Guards both navigation commands against a second tap while a push is still awaited; it
        /// is cleared after the push returns.
        /// </summary>
        private bool _isPressed;

        public bool IsPressed
        {
            get => _isPressed;
            set
            {
                if (_isPressed == value)
                {
                    return;
                }

                _isPressed = value;
                RaisePropertyChanged(nameof(IsPressed));
            }
        }

        private bool _nextButtonVisibility;

        public bool NextButtonVisibility
        {
            get => _nextButtonVisibility;
            set
            {
                if (_nextButtonVisibility == value)
                {
                    return;
                }

                _nextButtonVisibility = value;
                RaisePropertyChanged(nameof(NextButtonVisibility));
            }
        }


        public SelectAppointmentDatePageModel(ICompanyService companyService)
        {
            _companyService = companyService;

            SelectDateCommand = new Command(async () => { await SelectDateAsync(); });

            SelectTimeslotCommand = new Command(async () => { await SelectTimeslotAsync(); });

            SelectDefaultTimeCommand = new Command(async () => { await SelectDefaultTimeslotAsync(); });

            // The next button is shown only when slot selection is off, where the user confirms
            // the picked date rather than tapping a timeslot.
            NextButtonVisibility = !Utils.GetAppointmentSlotOption();
        }


        private async Task SelectDefaultTimeslotAsync()
        {
            if (IsPressed)
            {
                return;
            }

            // Stops a second confirmation page being pushed when one is already the current page.
            if (CurrentPage is AppointmentConfirmationPage)
            {
                return;
            }

            IsPressed = true;

            // Uses the picked date and its time of day directly; no slot list is consulted on this
            // path.
            Appointment.StartTime = SelectedDate;

            await CoreMethods.PushPageModel<AppointmentConfirmationPageModel>(Appointment, false, true);

            IsPressed = false;
        }

        private async Task SelectTimeslotAsync()
        {
            if (IsPressed)
            {
                return;
            }

            // Resetting SelectedTimeSlot to null after navigation can run this command again, so a
            // null selection is ignored here.
            if (SelectedTimeSlot == null)
            {
                return;
            }


            // Locked slots stay visible in the list but cannot start a booking.
            if (SelectedTimeSlot.IsLocked)
            {
                return;
            }

            if (CurrentPage is AppointmentConfirmationPage)
            {
                return;
            }

            IsPressed = true;

            Appointment.StartTime = SelectedTimeSlot.Timeslot;

            await CoreMethods.PushPageModel<AppointmentConfirmationPageModel>(Appointment, false, true);

            // Clearing the selection after returning lets the same slot be picked again, since the
            // setter ignores an unchanged value.
            SelectedTimeSlot = null;

            IsPressed = false;
        }

        private async Task SelectDateAsync()
        {
            // The date is sent in UTC; for example, a local value of 00:30 at UTC+8 is sent as
            // 16:30 of the previous day.
            await DisplayAvailableTimeSlot(SelectedDate.ToUniversalTime());
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            if (initData is RetailAppointmentViewModel)
            {
                Appointment = initData as RetailAppointmentViewModel;
            }
        }

        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // Automatic loading happens only while the selected date is today; for any other date
            // the list changes only when SelectDateCommand runs.
            if (SelectedDate.Date == DateTime.Now.Date)
            {
                await DisplayAvailableTimeSlot();
            }
        }

        private async Task DisplayAvailableTimeSlot(DateTime? date = null)
        {
            // With slot selection off, Timeslots and ActionText keep their previous values.
            if (!Utils.GetAppointmentSlotOption())
            {
                return;
            }

            // A missing Staff and a Staff with a null or empty Id both fall through to the
            // branch-wide lookup.
            if (!string.IsNullOrEmpty(Appointment.Staff?.Id))
            {
                await GetStaffTimeSlots(date);
            }
            else
            {
                await GetBranchTimeSlots(date);
            }
        }

        private async Task GetStaffTimeSlots(DateTime? date = null)
        {
            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                // A null date means the current moment in UTC. Duration sums every product, so
                // products of 30 and 45 minutes request 75, while the product Id comes from the
                // first product only and is 0 when there are none.
                var request = new StaffAvailabilityRequestDTO
                {
                    SelectedDate = date ?? DateTime.Now.ToUniversalTime(),
                    StaffId = Appointment.Staff.Id,
                    ServiceDuration = Appointment.Products.Sum(x => x.DurationInMinute),
                    ServiceProductId = Appointment.Products.FirstOrDefault()?.Id ?? 0
                };

                var result = await _companyService.GetServiceCrewAvailableDateTime(request);

                // An empty reply clears the previous slots and shows the closed message.
                if (result.Count > 0)
                {
                    // Slots are compared with local DateTime.Now; for example, if three come back
                    // and two are already past, one remains and ActionText asks the user to select
                    // a time, and if all three are past the list ends up empty with the closed
                    // message.
                    result = result.Where(x => x.Timeslot > DateTime.Now).ToList();

                    ActionText = result.Count > 0 ? AppResources.SelectTime : AppResources.ShopClose;

                    // Emptying the old collection first also clears it for anything still bound to
                    // that instance before the replacement is announced.
                    Timeslots.Clear();
                    Timeslots = new ObservableCollection<StaffAvailabilityResponse>(result);
                }
                else
                {
                    ActionText = AppResources.ShopClose;
                    Timeslots = new ObservableCollection<StaffAvailabilityResponse>();
                }

                // The loading dialog is hidden here and again when the using block disposes it.
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Follows the same steps as the staff lookup but without a staff Id, so the service
        /// returns slots for the branch as a whole.
        /// </summary>
        private async Task GetBranchTimeSlots(DateTime? date = null)
        {
            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                var request = new BranchTimeSlotRequestDTO
                {
                    SelectedDate = date ?? DateTime.Now.ToUniversalTime(),
                    Duration = Appointment.Products.Sum(x => x.DurationInMinute),
                    ProductId = Appointment.Products.FirstOrDefault()?.Id ?? 0
                };

                var result = await _companyService.GetBranchAvailableTimeslot(request);

                if (result.Count > 0)
                {
                    // Past slots are removed the same way as in the staff lookup, so an all-past
                    // reply also shows the closed message.
                    result = result.Where(x => x.Timeslot > DateTime.Now).ToList();

                    ActionText = result.Count > 0 ? AppResources.SelectTime : AppResources.ShopClose;

                    Timeslots.Clear();
                    Timeslots = new ObservableCollection<StaffAvailabilityResponse>(result);
                }
                else
                {
                    ActionText = AppResources.ShopClose;
                    Timeslots = new ObservableCollection<StaffAvailabilityResponse>();
                }

                UserDialogs.Instance.HideLoading();
            }
        }
    }
}

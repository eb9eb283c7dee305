/*
 * Drives the booking form for a visit: it collects reason, company branch, host, remarks and a
 * from/to date and time, validates them, and sends a new or edited visit request through the visit
 * service. Init copies an incoming AppointmentViewModel into the page fields when editing, then
 * loads the user profile, visit reasons and branches only if they are still empty.
 * SendApprovalAsync validates, copies the page fields onto Appointment with UTC times, and either
 * opens the health declaration popup or runs SubmitFormCommand directly. SubmitFormAsync reads
 * only Appointment, the token store, the visit service and SelectedHostId. FindHostAsync searches
 * hosts in the chosen branch and either selects the single match or fills HostList for the user to
 * pick from.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using VisitorUserApp.Page;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Auth;
using System.Collections.Generic;
using VisitorUserApp.DTO.Booking;
using Acr.UserDialogs;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.ViewModel.Auth;
using VisitorUserApp.Page.Appointment;
using VisitorUserApp.Page.PopUp;
using Rg.Plugins.Popup.Services;
using System.Runtime.CompilerServices;
using VisitorUserApp.Abstractions.Company;
using System.Linq;
using VisitorUserApp.DTO.Company;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace VisitorUserApp.PageModel.Appointment
{
    /// <summary>
    /// Page model behind CreateAppointmentPage; several commands reach into that page's named
    /// controls, so they only act while it is the current page.
    /// </summary>
    public class CreateAppointmentPageModel : BasePageModel
    {
        /// <summary>
        /// Services are set by the full constructor; the three-argument constructor sets only the
        /// visit service and token store, leaving the others null.
        /// </summary>
        readonly IVisitService _visitService;
        readonly IBookingService _bookingService;
        readonly ISecurityTokenDataStore _securityTokenDataStore;
        readonly IAppConfig _appConfig;
        readonly IUserService _userService;
        readonly ICompanyService _companyService;

        private ICommand _popTimePickerFromCommand;
        public ICommand PopTimePickerFromCommand
        {
            get { return _popTimePickerFromCommand; }
            set { if (value == _popTimePickerFromCommand) return; _popTimePickerFromCommand = value; RaisePropertyChanged(nameof(PopTimePickerFromCommand)); }
        }

        private ICommand _popTimePickerToCommand;
        public ICommand PopTimePickerToCommand
        {
            get { return _popTimePickerToCommand; }
            set { if (value == _popTimePickerToCommand) return; _popTimePickerToCommand = value; RaisePropertyChanged(nameof(PopTimePickerToCommand)); }
        }

        private ICommand _popDatePickerFromCommand;
        public ICommand PopDatePickerFromCommand
        {
            get { return _popDatePickerFromCommand; }
            set { if (value == _popDatePickerFromCommand) return; _popDatePickerFromCommand = value; RaisePropertyChanged(nameof(PopDatePickerFromCommand)); }
        }

        private ICommand _popDatePickerToCommand;
        public ICommand PopDatePickerToCommand
        {
            get { return _popDatePickerToCommand; }
            set { if (value == _popDatePickerToCommand) return; _popDatePickerToCommand = value; RaisePropertyChanged(nameof(PopDatePickerToCommand)); }
        }

        private ICommand _selectVisitReasonCommand;
        public ICommand SelectVisitReasonCommand
        {
            get { return _selectVisitReasonCommand; }
            set { if (value == _selectVisitReasonCommand) return; _selectVisitReasonCommand = value; RaisePropertyChanged(nameof(SelectVisitReasonCommand)); }
        }

        private ICommand _sendApprovalCommand;
        public ICommand SendApprovalCommand
        {
            get { return _sendApprovalCommand; }
            set { if (value == _sendApprovalCommand) return; _sendApprovalCommand = value; RaisePropertyChanged(nameof(SendApprovalCommand)); }
        }

        private ICommand _submitFormCommand;
        public ICommand SubmitFormCommand
        {
            get { return _submitFormCommand; }
            set { if (value == _submitFormCommand) return; _submitFormCommand = value; RaisePropertyChanged(nameof(SubmitFormCommand)); }
        }

        private ICommand _getDetailsCommand;
        public ICommand GetDetailsCommand
        {
            get { return _getDetailsCommand; }
            set { if (value == _getDetailsCommand) return; _getDetailsCommand = value; RaisePropertyChanged(nameof(GetDetailsCommand)); }
        }

        private ICommand _getVisitReasonsCommand;
        public ICommand GetVisitReasonsCommand
        {
            get { return _getVisitReasonsCommand; }
            set { if (value == _getVisitReasonsCommand) return; _getVisitReasonsCommand = value; RaisePropertyChanged(nameof(GetVisitReasonsCommand)); }
        }

        private ICommand _selectCompanyCommand;
        public ICommand SelectCompanyCommand
        {
            get { return _selectCompanyCommand; }
            set { if (value == _selectCompanyCommand) return; _selectCompanyCommand = value; RaisePropertyChanged(nameof(SelectCompanyCommand)); }
        }

        /// <summary>
        /// Holds the values actually submitted; the page fields below are copied onto it only after
        /// validation in SendApprovalAsync.
        /// </summary>
        private AppointmentViewModel _appointment = new AppointmentViewModel();
        public AppointmentViewModel Appointment
        {
            get { return _appointment; }
            set { if (value == _appointment) return; _appointment = value; RaisePropertyChanged(nameof(Appointment)); }
        }

        private UserViewModel _user;
        public UserViewModel User
        {
            get { return _user; }
            set { if (value == _user) return; _user = value; RaisePropertyChanged(nameof(User)); }
        }

        /// <summary>
        /// The list setters compare references, so assigning a new list always notifies, while
        /// changing the current list in place does not.
        /// </summary>
        private List<string> _visitReasons = new List<string>();
        public List<string> VisitReasons
        {
            get { return _visitReasons; }
            set { if (value == VisitReasons) return; _visitReasons = value; RaisePropertyChanged(nameof(VisitReasons)); }
        }

        private List<BranchDTO> _branches = new List<BranchDTO>();
        public List<BranchDTO> Branches
        {
            get { return _branches; }
            set { if (value == Branches) return; _branches = value; RaisePropertyChanged(nameof(Branches)); }
        }

        private List<string> _branchNameList = new List<string>();
        public List<string> BranchNameList
        {
            get { return _branchNameList; }
            set { if (value == BranchNameList) return; _branchNameList = value; RaisePropertyChanged(nameof(BranchNameList)); }
        }

        private string _visitReason;
        public string VisitReason
        {
            get { return _visitReason; }
            set { if (value == _visitReason) return; _visitReason = value; RaisePropertyChanged(nameof(VisitReason)); }
        }

        private string _companyName;
        public string CompanyName
        {
            get { return _companyName; }
            set { if (value == _companyName) return; _companyName = value; RaisePropertyChanged(nameof(CompanyName)); }
        }

        private string _hostName;
        public string HostName
        {
            get { return _hostName; }
            set { if (value == _hostName) return; _hostName = value; RaisePropertyChanged(nameof(HostName)); }
        }

        private string _remark;
        public string Remark
        {
            get { return _remark; }
            set { if (value == _remark) return; _remark = value; RaisePropertyChanged(nameof(Remark)); }
        }

        /// <summary>
        /// Once true, SelectCompanyAsync refuses to change the company, because the found host was
        /// searched within the branch named by CompanyName.
        /// </summary>
        private bool _isHostFound;
        public bool IsHostFound
        {
            get { return _isHostFound; }
            set { if (value == _isHostFound) return; _isHostFound = value; RaisePropertyChanged(nameof(IsHostFound)); }
        }

        /// <summary>
        /// FromDate and ToDate carry only the day; ValidateDateTime and SendApprovalAsync add
        /// FromTime and ToTime to them to get the full moments.
        /// </summary>
        DateTime _dateFrom = DateTime.Today;
        public DateTime FromDate
        {
            set
            {
                if (_dateFrom == value)
                {
                    return;
                }
                _dateFrom = value;
                RaisePropertyChanged(nameof(FromDate));
            }
            get { return _dateFrom; }
        }

        DateTime _dateTo = DateTime.Today;
        public DateTime ToDate
        {
            set
            {
                if (_dateTo == value)
                {
                    return;
                }
                _dateTo = value;
                RaisePropertyChanged(nameof(ToDate));
            }
            get { return _dateTo; }
        }

        TimeSpan _timeFrom;
        public TimeSpan FromTime
        {
            set
            {
                if (_timeFrom == value)
                {
                    return;
                }
                _timeFrom = value;
                RaisePropertyChanged(nameof(FromTime));
            }
            get { return _timeFrom; }
        }

        /// <summary>
        /// Today's date at the hour two hours ahead with minutes zeroed, e.g. 14:37 gives 16:00;
        /// the full constructor replaces it through InitFromToTime.
        /// </summary>
        TimeSpan _timeTo = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.AddHours(2).Hour, 0, 0).TimeOfDay;
        public TimeSpan ToTime
        {
            set
            {
                if (_timeTo == value)
                {
                    return;
                }
                _timeTo = value;
                RaisePropertyChanged(nameof(ToTime));
            }
            get { return _timeTo; }
        }

        /// <summary>
        /// Sentinel text put in VisitReason by the full constructor; ValidateInformation treats a
        /// VisitReason still equal to it as no reason chosen.
        /// </summary>
        string VisitReasonPlaceHolder = "Please Select";

        /// <summary>
        /// Icon name set by SetHostFound: a green tick when a host is found, a red warning
        /// otherwise; it stays empty until the first search.
        /// </summary>
        private string _hostTailIcon = "";
        public string HostTailIcon
        {
            set{
                if(_hostTailIcon == value) return;
                _hostTailIcon = value;
                RaisePropertyChanged(nameof(HostTailIcon));
            }
            get{
                return _hostTailIcon;
            }
        }

        /// <summary>
        /// Filled by FindHostAsync only when the search returns more than one host, so the user can
        /// choose one.
        /// </summary>
        ObservableCollection<StaffDTO> _hostList = new ObservableCollection<StaffDTO>();
        public ObservableCollection<StaffDTO> HostList
        {
            set { if (value == _hostList) return; _hostList = value; RaisePropertyChanged(nameof(HostList)); }
            get { return _hostList; }
        }

        /// <summary>
        /// Set true when several hosts are listed and false again by SetHostFound once a host is
        /// found.
        /// </summary>
        private bool _hostListVisibility;
        public bool HostListVisibility
        {
            set{
                if(_hostListVisibility == value) return;
                _hostListVisibility = value;
                RaisePropertyChanged(nameof(HostListVisibility));
            }
            get{
                return _hostListVisibility;
            }
        }

        /// <summary>
        /// Staff id of the chosen host; SubmitFormAsync sends it as StaffId for a new visit, and it
        /// stays empty if no host was selected.
        /// </summary>
        string _selectedHostId = "";
        public string SelectedHostId
        {
            set{
                if(_selectedHostId == value) return;
                _selectedHostId = value;
                RaisePropertyChanged(nameof(SelectedHostId));
            }
            get{
                return _selectedHostId;
            }
        }

        /// <summary>
        /// Full constructor for a fresh booking: wires every command, seeds Appointment with today
        /// and rounded times, puts the placeholder in VisitReason, and sets default page times.
        /// </summary>
        public CreateAppointmentPageModel(
            IVisitService visitService,
            ISecurityTokenDataStore securityTokenDataStore,
            IAppConfig appConfig,
            IUserService userService,
            IBookingService bookingService,
            ICompanyService companyService
        )
        {
            _companyService = companyService;
            _visitService = visitService;
            _bookingService = bookingService;
            _securityTokenDataStore = securityTokenDataStore;
            _appConfig = appConfig;
            _userService = userService;

            PopTimePickerFromCommand = new Command(() => { PopUpTimePickerFrom(); });
            PopTimePickerToCommand = new Command(() => { PopUpTimePickerTo(); });
            PopDatePickerFromCommand = new Command(() => { PopUpDatePickerFrom(); });
            PopDatePickerToCommand = new Command(() => { PopUpDatePickerTo(); });
            SelectVisitReasonCommand = new Command(async () => { await SelectVisitReasonAsync(); });
            SendApprovalCommand = new Command(async () => { await SendApprovalAsync(); });
            SubmitFormCommand = new Command(async () => { await SubmitFormAsync(); });
            GetDetailsCommand = new Command(async () => { await GetDetailsAsync(); });
            GetVisitReasonsCommand = new Command(async () => { await GetVisitReasonsAsync(); });
            SelectCompanyCommand = new Command(async () => { await SelectCompanyAsync(); });

            this.Appointment.AppointmentFromDateTime = DateTime.Today;
            this.Appointment.AppointmentToDateTime = DateTime.Today;
            // Adding (60 - minute) % 60 minutes rounds up to the next full hour: at 14:37:12 it
            // adds 23 and gives 15:00:12, and at 14:00 it adds 0; the line after adds two more
            // hours.
            this.Appointment.AppointmentFromTimeSpan = DateTime.Now.AddMinutes((60 - DateTime.Now.Minute) % 60).TimeOfDay;
            this.Appointment.AppointmentToTimeSpan = DateTime.Now.AddMinutes((60 - DateTime.Now.Minute) % 60).AddHours(2).TimeOfDay;

            // Setting the placeholder makes ValidateInformation reject the form until a real
            // reason is picked.
            VisitReason = VisitReasonPlaceHolder;
            InitFromToTime();
        }

        /// <summary>
        /// Reduced constructor built from an existing appointment; it wires only SubmitFormCommand,
        /// so the other commands stay null on such an instance.
        /// </summary>
        public CreateAppointmentPageModel(
            IVisitService visitService,
            ISecurityTokenDataStore securityTokenDataStore,
            AppointmentViewModel appointment
        )
        {
            this.Appointment = appointment;
            // SubmitFormAsync reads SelectedHostId, not Appointment.SelectedHostId, for a new
            // visit's StaffId, so the id is copied here to keep the chosen host.
            if(!string.IsNullOrEmpty(this.Appointment.SelectedHostId))
            {
                SelectedHostId = this.Appointment.SelectedHostId;
            }
            _securityTokenDataStore = securityTokenDataStore;
            _visitService = visitService;
            SubmitFormCommand = new Command(async () => { await SubmitFormAsync(); });
        }

        /// <summary>
        /// For an edit the reason already holds a real value, so its label gets the same black text
        /// SelectVisitReasonAsync gives after a choice.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            if (!(CurrentPage is CreateAppointmentPage createAppointmentPage))
            {
                return;
            }
            if (this.Appointment.IsEdit)
            {
                createAppointmentPage._reasonVisit.TextColor = Color.Black;
            }
        }


        /// <summary>
        /// Sets FromTime to the current time and ToTime to two hours ahead on the hour, e.g. 14:37
        /// gives 16:00.
        /// </summary>
        private void InitFromToTime()
        {
            FromTime = DateTime.Now.TimeOfDay;

            // From 22:00 on, adding two hours would wrap the hour to 0 or 1 and put ToTime before
            // FromTime, so the end is capped at 23:59:59 today.
            var timeTo = (DateTime.Now.Hour < 22)
                ? new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.AddHours(2).Hour, 0, 0).TimeOfDay
                : new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59).TimeOfDay;

            ToTime = timeTo;
        }

        /// <summary>
        /// Called with an AppointmentViewModel when editing a request in progress, or with anything
        /// else for a new booking, in which case the constructor defaults stay.
        /// </summary>
        public override async void Init(object appointmentModel)
        {
            Title = "Booking";
            // Copies each saved Appointment value into the bound page field so the form shows it
            // and SendApprovalAsync later copies it back.
            if (appointmentModel != null && appointmentModel is AppointmentViewModel)
            {
                this.Appointment = (AppointmentViewModel)appointmentModel;
                this.VisitReason = this.Appointment.AppointmentReason;
                this.CompanyName = this.Appointment.CompanyVisit;
                this.HostName = this.Appointment.PersonToVisit;
                this.Remark = this.Appointment.Remarks;
                this.FromDate = this.Appointment.AppointmentFromDateTime;
                this.ToDate = this.Appointment.AppointmentToDateTime;
                this.FromTime = this.Appointment.AppointmentFromTimeSpan;
                this.ToTime = this.Appointment.AppointmentToTimeSpan;

                Title = "Requests in Progress";
            }
            // Each load runs only while its data is missing; the first two start through their
            // commands without being awaited, while branches are awaited.
            if (User == null)
            {
                GetDetailsCommand.Execute(null);
            }
            if (VisitReasons.Count == 0)
            {
                GetVisitReasonsCommand.Execute(null);
            }
            if (Branches.Count == 0)
            {
                await GetBranchesListAsync();
            }
        }

        /// <summary>
        /// Loads the signed-in user's profile into User; the profile image address is the API base
        /// URL, a colon, the port and "/MyProfileImages/" followed by the image path the service
        /// returns.
        /// </summary>
        async Task GetDetailsAsync()
        {
            string baseUrl = _appConfig.ApiBaseUrl;
            string fullPath = baseUrl + ":" + _appConfig.ApiPort.ToString() + "/MyProfileImages/";

            using (UserDialogs.Instance.Loading(Resources.Language.AppResources.Loading))
            {
                var data = await _userService.GetUserInfoAsync();
                User = new UserViewModel
                {
                    FirstName = data.FirstName,
                    LastName = data.LastName,
                    IdentityNumber = data.IcPassport,
                    MobileNumber = data.Phone,
                    ProfileImageUrl = fullPath + data.ProfileImageUrl,
                    Email = data.Email
                };
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Edits and new requests both take the values SendApprovalAsync copied onto Appointment,
        /// where the times were already converted to UTC: the health declaration's own instance
        /// has only Appointment, not the page fields.
        /// </summary>
        public async Task SubmitFormAsync()
        {
            using (UserDialogs.Instance.Loading(Resources.Language.AppResources.Loading))
            {
                var userSub = await _securityTokenDataStore.GetUserSubAsync();

                // An edit sends the existing AppointmentId in an EditVisitDTO; a new request sends
                // an AddVisitorDTO with the selected host's StaffId instead.
                if (this.Appointment.IsEdit)
                {
                    EditVisitDTO body = new EditVisitDTO
                    {
                        UserSub = userSub,
                        Visit = new VisitAppointmentDTO()
                        {
                            Remarks = this.Appointment.Remarks,
                            CompanyName = this.Appointment.CompanyVisit,
                            Hostname = this.Appointment.PersonToVisit,
                            DateTimeFrom = this.Appointment.AppointmentFromDateTime,
                            DateTimeTo = this.Appointment.AppointmentToDateTime,
                            VisitReason = this.Appointment.AppointmentReason,
                            Id = this.Appointment.AppointmentId,
                        },
                        CompanyId = Constants.CompanyId.ToString(),
                    };
                    // A failed update shows an alert, while a failed new request below shows
                    // nothing and leaves the user on the form.
                    if (await _visitService.UpdateVisit(body))
                    {
                        await PopupNavigation.Instance.PushAsync(new UpdateApprovalPopUpPage(), true);
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", "Fail to update visit", Resources.Language.AppResources.OK);
                    }
                }
                else
                {
                    VisitAppointmentDTO visit = new VisitAppointmentDTO
                    {
                        Remarks = this.Appointment.Remarks,
                        CompanyName = this.Appointment.CompanyVisit,
                        Hostname = this.Appointment.PersonToVisit,
                        DateTimeFrom = this.Appointment.AppointmentFromDateTime,
                        DateTimeTo = this.Appointment.AppointmentToDateTime,
                        VisitReason = this.Appointment.AppointmentReason
                    };
                    AddVisitorDTO body = new AddVisitorDTO
                    {
                        UserSub = userSub,
                        Visit = visit,
                        CompanyId = Constants.CompanyId.ToString(),
                        StaffId = SelectedHostId
                    };

                    if (await _visitService.RequestNewVisit(body))
                    {
                        await PopupNavigation.Instance.PushAsync(new SendApprovalPopUpPage(), true);
                    }
                }

                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// PressEnabled acts as a re-entry guard: a second tap while validation or popups are
        /// awaited returns at once, and the flag is set back at the end.
        /// </summary>
        async Task SendApprovalAsync()
        {
            if (PressEnabled == false)
                return;
            PressEnabled = false;
            
            // Field checks run before the time checks, so at most one alert is shown per attempt.
            if (await ValidateInformation())
            {
                if (await ValidateDateTime())
                {
                    Appointment.Remarks = Remark;
                    Appointment.CompanyVisit = CompanyName;
                    Appointment.PersonToVisit = HostName;
                    // The local day plus time is converted to UTC here, e.g. FromDate today and
                    // FromTime 09:30 give today 09:30 local, stored as its UTC equivalent.
                    Appointment.AppointmentFromDateTime = FromDate.Add(FromTime).ToUniversalTime();
                    Appointment.AppointmentToDateTime = ToDate.Add(ToTime).ToUniversalTime();
                    Appointment.AppointmentReason = VisitReason;
                    // Stored on Appointment so an instance built by the reduced constructor can
                    // recover the host id.
                    Appointment.SelectedHostId = SelectedHostId;

                    await AppSettings.Instance.Load();
                    // The health declaration is shown when no prompt time is saved or the last one
                    // is at least 7 days old; e.g. 6.5 days ago gives TotalDays 6.5 and submits
                    // directly.
                    if (AppSettings.Instance.LastHealthPromptDateTime.HasValue == false || (DateTime.Now - AppSettings.Instance.LastHealthPromptDateTime.Value).TotalDays >= 7)
                    {
                        await PopupNavigation.Instance.PushAsync(new HealthDeclarationPopUpPage(
                             _securityTokenDataStore,
                             _visitService, Appointment
                        ), true);
                    }
                    else
                    {
                        // Execute starts SubmitFormAsync without awaiting it, so PressEnabled is
                        // restored before the submit finishes.
                        SubmitFormCommand.Execute(null);
                    }
                }
            }           
            PressEnabled = true;
        }

        /// <summary>
        /// Gives focus to the page's end-date picker; does nothing when another page is current.
        /// </summary>
        void PopUpDatePickerTo()
        {
            if (!(CurrentPage is CreateAppointmentPage createAppointmentPage))
            {
                return;
            }
            createAppointmentPage._datePickerTo.Focus();
        }

        /// <summary>
        /// Gives focus to the page's start-date picker; does nothing when another page is current.
        /// </summary>
        void PopUpDatePickerFrom()
        {
            if (!(CurrentPage is CreateAppointmentPage createAppointmentPage))
            {
                return;
            }

            createAppointmentPage._datePickerFrom.Focus();
        }

        /// <summary>
        /// Gives focus to the page's end-time picker; does nothing when another page is current.
        /// </summary>
        void PopUpTimePickerTo()
        {
            if (!(CurrentPage is CreateAppointmentPage createAppointmentPage))
            {
                return;
            }
            createAppointmentPage._timePickerTo.Focus();
        }

        /// <summary>
        /// Gives focus to the page's start-time picker; does nothing when another page is current.
        /// </summary>
        void PopUpTimePickerFrom()
        {
            if (!(CurrentPage is CreateAppointmentPage createAppointmentPage))
            {
                return;
            }
            createAppointmentPage._timePickerFrom.Focus();
        }

        /// <summary>
        /// Replaces VisitReasons with the service's list, which SelectVisitReasonAsync offers as
        /// choices.
        /// </summary>
        async Task GetVisitReasonsAsync()
        {
            VisitReasons = await _visitService.GetVisitReasons();
        }

        /// <summary>
        /// Loads the branches for the configured company and builds BranchNameList, sorted by name,
        /// for the company action sheet.
        /// </summary>
        async Task GetBranchesListAsync()
        {
            Branches = await _companyService.GetBranchesByCompany();
            // The null-conditional check skips the name list when the service returns null or no
            // branches, leaving BranchNameList as it was.
            if (Branches?.Count > 0)
            {
                BranchNameList = Branches.OrderBy(x => x.Name).Select(x => x.Name).ToList();
            }
        }

        /// <summary>
        /// Joins each day with its time and rejects an end before or equal to the start; e.g. 10:00
        /// to 10:00 on the same day fails with the second alert.
        /// </summary>
        async Task<bool> ValidateDateTime()
        {
            var dateTimeFrom = FromDate.Add(FromTime);
            var dateTimeTo = ToDate.Add(ToTime);
            if (DateTime.Compare(dateTimeFrom, dateTimeTo) > 0)
            {
                await CurrentPage.DisplayAlert("Alert", "Date to must be later than date from", Resources.Language.AppResources.OK);
                return false;
            }
            if (DateTime.Compare(dateTimeFrom, dateTimeTo) == 0)
            {
                await CurrentPage.DisplayAlert("Alert", "Date to must be difference than date from", Resources.Language.AppResources.OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks reason, host and company in that order and stops at the first missing one,
        /// showing only its alert.
        /// </summary>
        public async Task<bool> ValidateInformation()
        {
            if (VisitReason == VisitReasonPlaceHolder)
            {
                await CurrentPage.DisplayAlert("Alert", "Please fill your visit reason", Resources.Language.AppResources.OK);
                return false;
            }

            if(string.IsNullOrEmpty(HostName))
            {   
                await CurrentPage.DisplayAlert("Alert", "Please fill in who you are visiting", Resources.Language.AppResources.OK);
                return false;
            }

            if (string.IsNullOrEmpty(CompanyName))
            {
                await CurrentPage.DisplayAlert("Alert", "Please fill in which company you are visiting", Resources.Language.AppResources.OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// An empty host name returns false with no alert, so a search is skipped quietly until
        /// something is typed; a missing company is reported.
        /// </summary>
        public async Task<bool> ValidateFindHostCriteria()
        {
            if (string.IsNullOrEmpty(HostName))
            {
                return false;
            }
            if (string.IsNullOrEmpty(CompanyName))
            {
                await CurrentPage.DisplayAlert("Alert", "Please fill in which company you are visiting", Resources.Language.AppResources.OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Searches hosts by the typed name within the branch whose name equals CompanyName and
        /// acts on the count of matches.
        /// </summary>
        public async Task FindHostAsync()
        {
            if (!await ValidateFindHostCriteria())
            {
                return;
            }

            // Marks the host as not found before searching, so the warning icon shows unless a
            // single match is selected below.
            SetHostFound(false);
            try
            {
                using (UserDialogs.Instance.Loading("Finding Host"))
                {
                    HostList.Clear();
                    var query = new QueryHostDTO
                    {
                        Keyword = HostName,
                        CompanyId = Constants.CompanyId,
                        BranchId = Branches.FirstOrDefault(x => x.Name == CompanyName).Id,
                        UserSub = await _securityTokenDataStore.GetUserSubAsync()
                    };
                    var result = await _bookingService.GetEnterpriseHost(query);
                    // One match is selected at once; several are listed for the user; none gives
                    // an alert naming the keyword and company.
                    if (result.Count == 1)
                    {
                        var host = result.FirstOrDefault();
                        SelectHost(host.Name, host.Id.ToString());
                        SetHostFound(true);
                    }

                    else if (result.Count > 1)
                    {
                        foreach(var host in result){
                            HostList.Add(host);
                        }
                        HostListVisibility = true;
                    }
                    else
                    {
                        await CurrentPage.DisplayAlert(
                            Resources.Language.AppResources.Alert,
                            $"{query.Keyword} Not Found In {CompanyName}",
                            Resources.Language.AppResources.OK
                        );
                    }
                    
                    UserDialogs.Instance.HideLoading();
                }     
            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// Keeps IsHostFound, the tail icon and the list visibility in step; a found host also
        /// hides the choice list.
        /// </summary>
        void SetHostFound(bool found)
        {
            IsHostFound = found; 
            HostTailIcon = found ? "ic_correct_green" : "ic_warning_red";
            if (IsHostFound)
            {
                HostListVisibility = false;
            }
        }

        /// <summary>
        /// Sets the name and id of a chosen host and marks it found, which hides the list and locks
        /// the company choice.
        /// </summary>
        public void SelectHost(string name, string id)
        {
            HostName = name;
            SetHostFound(true);
            SelectedHostId = id;
        }

        /// <summary>
        /// Lets the user pick a branch name from BranchNameList; ignored once a host is found so
        /// the host and branch stay consistent.
        /// </summary>
        async Task SelectCompanyAsync()
        {
            if (IsHostFound)
            {
                return;
            }
            var page = CurrentPage as CreateAppointmentPage;
            string[] items = BranchNameList.ToArray();
            string cancel = "Cancel";
            string choosenItem = await CurrentPage.DisplayActionSheet(
                "Select Company",
                cancel,
                null,
                items);
            // Any answer other than the cancel text is taken as the chosen branch and highlights
            // the branch control's border.
            if (choosenItem != cancel)
            {
                page._branchCake.Border.Color = Color.FromHex("#2680EB");
                CompanyName = choosenItem;
            }
        }

        /// <summary>
        /// Offers the loaded visit reasons; a choice other than the cancel text is written to the
        /// label directly and to VisitReason, which replaces the placeholder.
        /// </summary>
        async Task SelectVisitReasonAsync()
        {
            string[] items = VisitReasons.ToArray();
            string cancel = "Cancel";
            string choosenItem = await CurrentPage.DisplayActionSheet(
                "Select Visit Reason",
                cancel,
                null,
                items);
            if (choosenItem != cancel)
            {
                var page = CurrentPage as CreateAppointmentPage;
                page._reasonVisit.TextColor = Color.Black;
                page._reasonVisit.Text = choosenItem;
                VisitReason = choosenItem;
            }
        }
    }
}

/*
 * Drives the home screen. It loads notices from INoticeService, and the user's appointments and
 * events from IBookingService and IEventService, then turns them into view models exposed as
 * bindable collections and commands. GetHomeDataAsync, and the near-identical
 * UpdateAppointmentByNotification, rebuild the grouped list in HomeDataSource and then publish a
 * copy as HomeDatas. ViewIsAppearing loads data only while the collections are empty, and
 * subscribes to "RefreshHomeData" messages that trigger the same reload. The navigation methods
 * share the base class's PressEnabled flag, so a tap is ignored while another navigation is being
 * awaited, and they look items up in Appointments and Events as filled by the last load.
 */
using Acr.UserDialogs;
using FreshMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.Page;
using VisitorUserApp.PageModel.Appointment;
using VisitorUserApp.PageModel.Booking;
using VisitorUserApp.PageModel.Event;
using VisitorUserApp.PageModel.Notice;
using VisitorUserApp.Resources.Language;
using VisitorUserApp.Services;
using VisitorUserApp.ViewModel;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.ViewModel.Event;
using VisitorUserApp.ViewModel.Notice;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel
{
    public class HomePageModel : BasePageModel
    {
        #region Injection of interfaces
        /// <summary>
        /// Services are supplied through the constructor and never reassigned; _appConfig only
        /// contributes ApiBaseUrl, which is prefixed onto relative image paths.
        /// </summary>
        readonly INoticeService _noticeService;
        readonly IBookingService _bookingService;
        readonly IEventService _eventService;
        readonly IAppConfig _appConfig;
        #endregion

        #region Variables
        readonly IList<EventViewModel> EventSource;
        
        ICommand _goEventDetailsCommand;
        ObservableCollection<EventViewModel> _events = new ObservableCollection<EventViewModel>();

        ICommand _goAppointmentDetailsCommand;
        ObservableCollection<VisitAppointmentDTO> _appointments;

        ICommand _goNoticeDetailsPageCommand;
        ICommand _getNoticeCommand;
        ObservableCollection<NoticeViewModel> _notices = new ObservableCollection<NoticeViewModel>();

        ICommand _goBookingListCommand;

        ICommand _getHomeDataCommand;

        /// <summary>
        /// Working list of sections for the grouped home view. The HideAndShow*EmptyView methods
        /// append to it, and the load methods then copy it into HomeDatas, so it must be cleared at
        /// the start of every reload or sections would be duplicated.
        /// </summary>
        readonly IList<HomeGroup> HomeDataSource;
        ObservableCollection<HomeGroup> _homeDatas = new ObservableCollection<HomeGroup>();

        /// <summary>
        /// Initialised to an empty HomeViewModel so bindings never see null; the setter is private.
        /// </summary>
        HomeViewModel _selectedHomeData = new HomeViewModel();

        /// <summary>
        /// Raised when a load finds nothing to show in that section, so the page can display an
        /// empty-state view instead of the group.
        /// </summary>
        bool _appointmentEmptyViewVisibility;
        bool _eventEmptyViewVisibility;
        #endregion

        #region Commands and Getter/Setter
        public System.Windows.Input.ICommand GoEventDetailsCommand
        {
            get => _goEventDetailsCommand;
            set
            {
                if (Equals(_goEventDetailsCommand, value))
                {
                    return;
                }
                _goEventDetailsCommand = value;
                RaisePropertyChanged(nameof(GoEventDetailsCommand));
            }
        }

        public System.Windows.Input.ICommand GoAppointmentDetailsCommand
        {
            get => _goAppointmentDetailsCommand;
            set
            {
                if (Equals(_goAppointmentDetailsCommand, value))
                {
                    return;
                }
                _goAppointmentDetailsCommand = value;
                RaisePropertyChanged(nameof(GoAppointmentDetailsCommand));
            }
        }

        public ICommand GetNoticeCommand
        {
            get => _getNoticeCommand;
            set
            {
                if (Equals(_getNoticeCommand, value))
                {
                    return;
                }
                _getNoticeCommand = value;
                RaisePropertyChanged(nameof(GetNoticeCommand));
            }
        }

        public ICommand GoNoticeDetailsPageCommand
        {
            get => _goNoticeDetailsPageCommand;
            set
            {
                if (Equals(_goNoticeDetailsPageCommand, value))
                {
                    return;
                }
                _goNoticeDetailsPageCommand = value;
                RaisePropertyChanged(nameof(GoNoticeDetailsPageCommand));
            }
        }

        public ICommand GoBookingListCommand
        {
            get => _goBookingListCommand;
            set
            {
                if (Equals(_goBookingListCommand, value))
                {
                    return;
                }
                _goBookingListCommand = value;
                RaisePropertyChanged(nameof(GoBookingListCommand));
            }
        }

        public ICommand GetHomeDataCommand
        {
            get => _getHomeDataCommand;
            set
            {
                if (Equals(_getHomeDataCommand, value))
                {
                    return;
                }
                _getHomeDataCommand = value;
                RaisePropertyChanged(nameof(GetHomeDataCommand));
            }
        }

        /// <summary>
        /// ObservableCollection does not override Equals, so this check compares references:
        /// assigning a new collection with the same items still raises PropertyChanged, while
        /// re-assigning the same instance does not.
        /// </summary>
        public ObservableCollection<EventViewModel> Events
        {
            get => _events;
            set
            {
                if (Equals(Events, value))
                {
                    return;
                }
                _events = value;
                RaisePropertyChanged(nameof(Events));
            }
        }

        public ObservableCollection<NoticeViewModel> Notices
        {
            get => _notices;
            set
            {
                if (Equals(Notices, value))
                {
                    return;
                }
                _notices = value;
                RaisePropertyChanged(nameof(Notices));
            }
        }

        /// <summary>
        /// Starts null, because the field has no initializer, and is assigned only when the booking
        /// service returns data. GoAppointmentDetailsAsync searches it by Id.
        /// </summary>
        public ObservableCollection<VisitAppointmentDTO> Appointments
        {
            get => _appointments;
            set
            {
                if (Equals(Appointments, value))
                {
                    return;
                }
                _appointments = value;
                RaisePropertyChanged(nameof(Appointments));
            }
        }

        public HomeViewModel SelectedHomeData
        {
            get => _selectedHomeData;
            private set
            {
                if (Equals(_selectedHomeData, value))
                {
                    return;
                }
                _selectedHomeData = value;
                RaisePropertyChanged(nameof(SelectedHomeData));
            }
        }

        public ObservableCollection<HomeGroup> HomeDatas
        {
            get => _homeDatas;
            set
            {
                if (Equals(HomeDatas, value))
                {
                    return;
                }
                _homeDatas = value;
                RaisePropertyChanged(nameof(HomeDatas));
            }
        }

        public bool AppointmentEmptyViewVisibility
        {
            get => _appointmentEmptyViewVisibility;
            set
            {
                if (_appointmentEmptyViewVisibility == value)
                {
                    return;
                }
                _appointmentEmptyViewVisibility = value;
                RaisePropertyChanged(nameof(AppointmentEmptyViewVisibility));
            }
        }

        public bool EventEmptyViewVisibility
        {
            get => _eventEmptyViewVisibility;
            set
            {
                if (_eventEmptyViewVisibility == value)
                {
                    return;
                }
                _eventEmptyViewVisibility = value;
                RaisePropertyChanged(nameof(EventEmptyViewVisibility));
            }
        }

        bool _isRefreshing = false;
        /// <summary>
        /// Serves as the re-entrancy guard for GetHomeDataAsync: while true, further calls return
        /// at once. Both load methods set it back to false when they finish.
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value)
                {
                    return;
                }

                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        #endregion

        #region constructor
        /// <summary>
        /// All services must be supplied. Each command wraps an async method in an async lambda, so
        /// Execute starts the work and returns without waiting for it to complete.
        /// </summary>
        public HomePageModel(IEventService eventService, INoticeService noticeService, IAppConfig appConfig, IBookingService bookingService)
        {
            _appConfig = appConfig;
            _noticeService = noticeService;
            _eventService = eventService;
            _bookingService = bookingService;
            // The command parameter is converted through ToString and int.Parse, so a boxed int 42
            // or the string "42" both yield 42. A parameter whose text is not an integer throws
            // FormatException, and a null parameter throws before parsing.
            GoEventDetailsCommand = new Command(async (eventId) => { await GoEventDetailsAsync(int.Parse(eventId.ToString())); });
            GoAppointmentDetailsCommand = new Command(async (appointmenId) => { await GoAppointmentDetailsAsync(int.Parse(appointmenId.ToString())); });
            // The parameter is cast directly to NoticeViewModel, so the binding must pass the
            // notice view model itself.
            GoNoticeDetailsPageCommand = new Command(async (noticeModel) => { await GoNoticeDetailsPageAsync((NoticeViewModel)noticeModel); });
            GetNoticeCommand = new Command(async () => { await GetNoticeAsync(); });
            GoBookingListCommand = new Command(async () => { await GoBookingListAsync(); });
            GetHomeDataCommand = new Command(async () => await GetHomeDataAsync());
            EventSource = new List<EventViewModel>();
            HomeDataSource = new List<HomeGroup>();
        }
        /// <summary>
        /// Removes both "RefreshHomeData" subscriptions made in ViewIsAppearing, keyed by this
        /// instance, when the object is finalized.
        /// </summary>
        ~HomePageModel() 
        {
            MessagingCenter.Unsubscribe<VisitService>(this, "RefreshHomeData");
            MessagingCenter.Unsubscribe<EventService>(this, "RefreshHomeData");
        }
        #endregion

        #region methods
        /// <summary>
        /// Loads are skipped when data is already present, so returning to the page keeps the
        /// existing lists. A forced reload comes only from the "RefreshHomeData" messages or from
        /// explicit use of GetHomeDataCommand.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Notices are awaited directly rather than through the command, so they are loaded
            // before the home data load starts.
            if (Notices.Count <= 0)
            {
                await GetNoticeAsync();
            }

            if (HomeDatas.Count <= 0)
            {
                using (UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    // Execute does not await the async handler, so the using block only brackets
                    // the start of GetHomeDataAsync.
                    GetHomeDataCommand.Execute(null);
                    UserDialogs.Instance.HideLoading();
                }
            }

            // Either VisitService or EventService can send "RefreshHomeData". Each handler reruns
            // the full home data load, and that load returns immediately if one is already in
            // progress.
            MessagingCenter.Subscribe<VisitService>(this, "RefreshHomeData", s =>
            {
                using (UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    GetHomeDataCommand.Execute(null);
                    UserDialogs.Instance.HideLoading();
                }
            });

            MessagingCenter.Subscribe<EventService>(this, "RefreshHomeData", s =>
            {
                using (UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    GetHomeDataCommand.Execute(null);
                    UserDialogs.Instance.HideLoading();
                }
            });
        }
        /// <summary>
        /// PressEnabled is cleared before the push and restored after it completes, so repeated
        /// taps during the transition do not open several detail pages.
        /// </summary>
        async Task GoNoticeDetailsPageAsync(NoticeViewModel noticeModel)
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                await CoreMethods.PushPageModelWithNewNavigation<NoticeDetailsPageModel>(noticeModel, false);
                PressEnabled = true;
            }
        }

        /// <summary>
        /// Switches to the existing booking tab instead of pushing a new page, under the same
        /// PressEnabled guard.
        /// </summary>
        async Task GoBookingListAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                await CoreMethods.SwitchSelectedTab<BookingListPageModel>();
                PressEnabled = true;
            }
        }
        /// <summary>
        /// Rebuilds Notices from the service. Any exception is written to the console and
        /// swallowed, so notices added before the failure stay in the new collection and callers
        /// continue normally.
        /// </summary>
        async Task GetNoticeAsync()
        {
            try
            {
                // Clearing the old collection first empties any view still bound to it; the new
                // instance then triggers a PropertyChanged for the binding to switch over.
                Notices.Clear();
                Notices = new ObservableCollection<NoticeViewModel>();
                var noticeList = await _noticeService.GetNoticeByCompanyId();
                foreach (var notice in noticeList)
                {
                    NoticeViewModel n = new NoticeViewModel();
                    n.EventId = notice.EventId;
                    n.ImageMedia = notice.ImageMedia;
                    if (n.ImageMedia != null)
                    {
                        // Each media URL is rewritten in place as ApiBaseUrl plus the stored path.
                        // For example, base "B" and path "/x.png" give "B/x.png", and a null path
                        // leaves just "B". The rewrite happens before ImageUrl is read, so
                        // ImageUrl is already the full URL.
                        foreach (Media m in n.ImageMedia)
                        {
                            m.Url = _appConfig.ApiBaseUrl + m?.Url;
                        }
                    }
                    // Only the first media item becomes the preview image; with no media or a null
                    // list, ImageUrl is null.
                    n.ImageUrl = notice.ImageMedia?.FirstOrDefault()?.Url;
                    Console.WriteLine(n.ImageUrl);
                    n.FullMessage = notice.FullMessage;
                    if (Device.RuntimePlatform == "Android")
                    {
                        // On Android an empty paragraph is inserted after every closing tag. For
                        // example, "<p>a</p>" becomes "<p>a</p><p>&nbsp;</p>". FullMessage must be
                        // non-null here.
                        n.FullMessage = n.FullMessage.Replace("</p>", "</p><p>&nbsp;</p>");
                    }
                    n.PreviewMessage = notice.PreviewMessage;
                    n.Title = notice.Title;
                    n.Type = notice.Type;
                    n.CreatedTime = notice.CreatedTime;
                    Notices.Add(n);
                }
                // When the service returns nothing, the notice section on HomePage is hidden
                // directly through its layout. Nothing here sets it visible again, so a later
                // non-empty load does not restore it.
                if (Notices.Count == 0)
                {
                    if (this.CurrentPage is Page.HomePage homeView)
                    {
                        homeView._noticeLayout.IsVisible = false;
                    }

                }
            }
            catch(Exception e)
            {
                Console.WriteLine(e.Message);
            }
           
        }
        /// <summary>
        /// Looks up the tapped appointment in Appointments by Id and copies it into an
        /// AppointmentViewModel for the edit page.
        /// </summary>
        async Task GoAppointmentDetailsAsync(int appointmentId)
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                var selectedAppointment = Appointments.Where(x => x.Id == appointmentId).FirstOrDefault();

                AppointmentViewModel model = new AppointmentViewModel
                {
                    QRUrl = selectedAppointment.QRUrl,
                    AppointmentId = selectedAppointment.Id,
                    AppointmentFromDateTime = (DateTime.SpecifyKind(selectedAppointment.DateTimeFrom, DateTimeKind.Utc)).ToLocalTime(),
                    AppointmentToDateTime = (DateTime.SpecifyKind(selectedAppointment.DateTimeTo, DateTimeKind.Utc)).ToLocalTime(),
                    AppointmentStatus = selectedAppointment.Status,
                    AppointmentReason = selectedAppointment.VisitReason,
                    PersonToVisit = selectedAppointment.Hostname,
                    CompanyVisit = selectedAppointment.CompanyName,
                    AppointmentFromTimeSpan = (DateTime.SpecifyKind(selectedAppointment.DateTimeFrom, DateTimeKind.Utc)).ToLocalTime().TimeOfDay,
                    AppointmentToTimeSpan = (DateTime.SpecifyKind(selectedAppointment.DateTimeTo, DateTimeKind.Utc)).ToLocalTime().TimeOfDay,
                    Remarks = selectedAppointment.Remarks
                };

                await CoreMethods.PushPageModelWithNewNavigation<EditAppointmentPageModel>(model, true);
                PressEnabled = true;
            }
        }

        async Task GoEventDetailsAsync(int eventId)
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // Passes the EventViewModel instance already in Events, so the details page
                // receives the flags computed by HideAndShowRegButton.
                var eventModel = Events.Where(x => x.EventId == eventId).FirstOrDefault();
                await CoreMethods.PushPageModelWithNewNavigation<EventDetailsPageModel>(eventModel, true);
                PressEnabled = true;
            }
        }

        /// <summary>
        /// Performs the same rebuild as GetHomeDataAsync, but does not reload notices, has no
        /// try/finally, and neither checks nor sets IsRefreshing before starting. It only clears
        /// IsRefreshing after a successful run.
        /// </summary>
        public async Task UpdateAppointmentByNotification()
        {
            HomeDataSource.Clear();
            Events.Clear();
            var myAppointmentAndEvent = await _bookingService.GetAppointmentAndEventByUser();
            var myEvent = await _eventService.GetMyEvents();

            List<HomeViewModel> appointmentGroup = new List<HomeViewModel>();
            List<HomeViewModel> eventGroup = new List<HomeViewModel>();

            foreach (var item in myEvent)
            {
                myAppointmentAndEvent?.EventAppointments.Add(new EventAppointmentDTO
                {
                    EventId = item.EventId,
                    Title = item.Title,
                    FirstEventDateTimeFrom = item.EventTimeSlots.Select(t => t.StartTime).FirstOrDefault(),
                    Status = item.Status
                });

                Events.Add(new EventViewModel
                {
                    EventId = item.EventId,
                    ImageUrl =_appConfig.ApiBaseUrl+ item.ImageUrl,
                    Name = item.Title,
                    Description = item.Description,
                    FloorNumber = item.Floor,
                    RoomNumber = item.Room,
                    FirstEventDateTimeFrom = item.EventTimeSlots.Select(t => t.StartTime).FirstOrDefault(),
                    EventDateTime = item.EventTimeSlots,
                    OrganiserName = item.EventOrganisers,
                    IsWifiProvided = item.IsWifiProvided,
                    RegistrationStatus = item.Status,
                    MaximumNumberofVisitor=item.MaxCapacity,
                    CurrentNumberofRegistor=item.CurrentNumberofRegister,
                    CurrentNumberofParticipant=item.CurrentNumberofParticipant
                });
            }
            // HideAndShowRegButton changes the items in place and returns the same collection;
            // wrapping it in a new ObservableCollection makes the Events setter raise
            // PropertyChanged.
            Events = new ObservableCollection<EventViewModel>(HideAndShowRegButton(Events));

            if (myAppointmentAndEvent != null)
            {
                // Cancelled visits are dropped and the rest are ordered by start time, newest
                // first. ThenBy on a bool puts false before true, so among visits with the same
                // start time, non-approved ones come before approved ones.
                var lastAppointment = myAppointmentAndEvent.VisitAppointments.Where(x=>x.Status!=VisitStatus.Cancelled).OrderByDescending(x=>x.DateTimeFrom).ThenBy(x=>x.Status==VisitStatus.Approved).ToList();
                Appointments = new ObservableCollection<VisitAppointmentDTO>(lastAppointment);
                appointmentGroup = AddAppointmentToHomeViewModel(new ObservableCollection<VisitAppointmentDTO>(lastAppointment));
                appointmentGroup = SetColorForAppointmentStatus(appointmentGroup);
                eventGroup = AddEventToHomeViewModel(new ObservableCollection<EventAppointmentDTO>(myAppointmentAndEvent.EventAppointments));
            }

            // The order of these two calls fixes the section order in HomeDatas: Appointments,
            // then Events.
            HideAndShowAppointmentEmptyView(myAppointmentAndEvent, appointmentGroup);
            HideAndShowEventEmptyView(myAppointmentAndEvent, eventGroup);
            HomeDatas = new ObservableCollection<HomeGroup>(HomeDataSource);
            IsRefreshing = false;
        }
        
        /// <summary>
        /// Full home refresh. It returns immediately if IsRefreshing is already true, and the
        /// finally block clears the flag even when a service call throws, so a failed load does not
        /// block later refreshes. The exception itself still propagates to the caller.
        /// </summary>
        public async Task GetHomeDataAsync()
        {
            if (IsRefreshing == true) return;

            IsRefreshing = true;
            try
            {
                // Both lists are cleared before any await, so a partly completed load never
                // appends to the previous results.
                HomeDataSource.Clear();
                Events.Clear();
                // Notice loading handles its own exceptions, so a notice failure does not stop the
                // appointment and event load.
                await GetNoticeAsync();
                var myAppointmentAndEvent = await _bookingService.GetAppointmentAndEventByUser();
                var myEvent = await _eventService.GetMyEvents();

                List<HomeViewModel> appointmentGroup = new List<HomeViewModel>();
                List<HomeViewModel> eventGroup = new List<HomeViewModel>();

                foreach (var item in myEvent)
                {
                    // Events from GetMyEvents are appended to the booking result's
                    // EventAppointments. This means the Events section and its empty-view flag
                    // include them. An event with no time slots gets the default start time.
                    myAppointmentAndEvent?.EventAppointments.Add(new EventAppointmentDTO
                    {
                        EventId = item.EventId,
                        Title = item.Title,
                        FirstEventDateTimeFrom = item.EventTimeSlots.Select(t => t.StartTime).FirstOrDefault(),
                        Status = item.Status
                    });

                    // The image path is concatenated onto ApiBaseUrl, as for notice media.
                    // FirstEventDateTimeFrom is the first slot's StartTime, or the default value
                    // when the event has no slots.
                    Events.Add(new EventViewModel
                    {
                        EventId = item.EventId,
                        ImageUrl =_appConfig.ApiBaseUrl+ item.ImageUrl,
                        Name = item.Title,
                        Description = item.Description,
                        FloorNumber = item.Floor,
                        RoomNumber = item.Room,
                        FirstEventDateTimeFrom = item.EventTimeSlots.Select(t => t.StartTime).FirstOrDefault(),
                        EventDateTime = item.EventTimeSlots,
                        OrganiserName = item.EventOrganisers,
                        IsWifiProvided = item.IsWifiProvided,
                        RegistrationStatus = item.Status,
                        MaximumNumberofVisitor=item.MaxCapacity,
                        CurrentNumberofRegistor=item.CurrentNumberofRegister,
                        CurrentNumberofParticipant=item.CurrentNumberofParticipant
                    });
                }
                Events = new ObservableCollection<EventViewModel>(HideAndShowRegButton(Events));

                // With no booking data, Appointments keeps its previous value and both groups stay
                // empty, so both empty views are shown below.
                if (myAppointmentAndEvent != null)
                {
                    // This filter matches the one in HideAndShowAppointmentEmptyView, so the group
                    // is added exactly when it has at least one item.
                    var lastAppointment = myAppointmentAndEvent.VisitAppointments.Where(x => x.Status != VisitStatus.Cancelled).OrderByDescending(x => x.DateTimeFrom).ThenBy(x => x.Status == VisitStatus.Approved).ToList();
                    Appointments = new ObservableCollection<VisitAppointmentDTO>(lastAppointment);
                    appointmentGroup = AddAppointmentToHomeViewModel(new ObservableCollection<VisitAppointmentDTO>(lastAppointment));
                    appointmentGroup = SetColorForAppointmentStatus(appointmentGroup);
                    eventGroup = AddEventToHomeViewModel(new ObservableCollection<EventAppointmentDTO>(myAppointmentAndEvent.EventAppointments));
                }

                HideAndShowAppointmentEmptyView(myAppointmentAndEvent, appointmentGroup);
                HideAndShowEventEmptyView(myAppointmentAndEvent, eventGroup);
                // HomeDatas receives a copy, so later changes to HomeDataSource are not seen by
                // the bound view until the next assignment.
                HomeDatas = new ObservableCollection<HomeGroup>(HomeDataSource);
            }
            finally
            {
                IsRefreshing = false;
            }
        }
        /// <summary>
        /// Shows the event empty view when there is no booking data or no event entries. The count
        /// includes the events appended from GetMyEvents, so any registered event is enough to add
        /// the Events section.
        /// </summary>
        void HideAndShowEventEmptyView(BookingListDTO bookingList, List<HomeViewModel> homeModel)
        {
            if (bookingList == null || bookingList.EventAppointments.Count == 0)
            {
                EventEmptyViewVisibility = true;
            }
            else
            {
                EventEmptyViewVisibility = false;
                HomeDataSource.Add(new HomeGroup("Events", "ic_event_header.png", homeModel));
            }
        }

        /// <summary>
        /// Counts only non-cancelled visits, so a user whose visits are all cancelled sees the
        /// empty view and no Appointments section.
        /// </summary>
        void HideAndShowAppointmentEmptyView(BookingListDTO bookingList, List<HomeViewModel> homeModel)
        {
            if (bookingList == null || bookingList.VisitAppointments.Where(x => x.Status != VisitStatus.Cancelled).Count() == 0)
            {
                AppointmentEmptyViewVisibility = true;
            }
            else
            {
                AppointmentEmptyViewVisibility = false;
                HomeDataSource.Add(new HomeGroup("Appointments", "ic_appointment_header.png", homeModel));
            }
        }
        /// <summary>
        /// Maps each event entry to a HomeViewModel tagged HomeDataType.Event, keeping the input
        /// order: booking events first, then those appended from GetMyEvents.
        /// </summary>
        List<HomeViewModel> AddEventToHomeViewModel(ObservableCollection<EventAppointmentDTO> model)
        {
            List<HomeViewModel> groupModel = new List<HomeViewModel>();
          
            foreach (EventAppointmentDTO item in model)
            {              
                groupModel.Add( new HomeViewModel
                {
                    Name = item.Title,
                    Id = item.EventId,                    
                    FirstEventDateTimeFrom = item.FirstEventDateTimeFrom,
                    EventStatus=item.Status,
                    HomeDataType = HomeDataType.Event
                });
            }
            return groupModel;
        }
        /// <summary>
        /// Maps each visit to a HomeViewModel tagged HomeDataType.Appointment, with start and end
        /// converted from UTC to local time as in GoAppointmentDetailsAsync. The Id is kept so a
        /// tap can be resolved back through Appointments.
        /// </summary>
        List<HomeViewModel> AddAppointmentToHomeViewModel(ObservableCollection<VisitAppointmentDTO> model)
        {
            List<HomeViewModel> groupModel = new List<HomeViewModel>();

            foreach (VisitAppointmentDTO item in model)
            {
                groupModel.Add(new HomeViewModel
                {
                    Id = item.Id,
                    AppointmentStatus = item.Status,
                    HomeDataType = HomeDataType.Appointment,
                    AppointmentFromDateTime = (DateTime.SpecifyKind(item.DateTimeFrom, DateTimeKind.Utc)).ToLocalTime(),
                    AppointmentToDateTime = (DateTime.SpecifyKind(item.DateTimeTo, DateTimeKind.Utc)).ToLocalTime()
                });
            }
            return groupModel;
        }
        /// <summary>
        /// Sets the two button flags from RegistrationStatus: Registered gives IsRegEvent true and
        /// IsUnRegEvent false, Unregistered gives the reverse. Any other status leaves both flags
        /// as they were.
        /// </summary>
        ObservableCollection<EventViewModel> HideAndShowRegButton(ObservableCollection<EventViewModel> model)
        {
          
            foreach (EventViewModel item in model)
            {
                if (item.RegistrationStatus == RegistrationStatus.Registered)
                {
                    item.IsRegEvent = true;
                    item.IsUnRegEvent = false;
                }

                if (item.RegistrationStatus == RegistrationStatus.Unregistered)
                {
                    item.IsRegEvent = false;
                    item.IsUnRegEvent = true;
                }
            }
            return model;
        }
        /// <summary>
        /// Colours every item by status, in place. Approved gets the first hex colour, Deleted gets
        /// red, and every other status, such as a pending one, falls through to the second hex
        /// colour.
        /// </summary>
        List<HomeViewModel> SetColorForAppointmentStatus(List<HomeViewModel> model)
        {
            foreach (HomeViewModel item in model)
            {
                if (item.AppointmentStatus == VisitStatus.Approved)
                {
                    item.AppointmentStatusColor = Color.FromHex("#00FFB1");
                }
                else if (item.AppointmentStatus == VisitStatus.Deleted)
                {
                    item.AppointmentStatusColor = Color.Red;
                }
                else
                {
                    item.AppointmentStatusColor = Color.FromHex("FFD500");
                }
            }
            return model;
        }
        #endregion
    }

}

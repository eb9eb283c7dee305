/*
 * Page model for the event search list. It loads the company's events, merges them with the user's
 * own registrations and converts them into EventViewModel items sorted by first start time. These
 * are published through EventDataSource for binding. Events keeps the full loaded list while
 * EventDataSource holds what is shown, so SearchEventAsync can filter by name without reloading.
 * Init loads only when nothing is shown yet and subscribes to "RefreshEvent" from
 * EventDetailsPageModel to reload after a register or cancel. Selecting an item pushes the details
 * page with the matching view model.
 */
using Acr.UserDialogs;
using FreshMvvm;
using System.Threading.Tasks;
using VisitorUserApp.Abstractions;
using System.Collections.Generic;
using VisitorUserApp.ViewModel.Event;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Linq;
using VisitorUserApp.Resources.Language;
using System;
using VisitorUserApp.Page.Event;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.Abstractions.Core;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Event
{
    public class SearchEventPageModel : BasePageModel
    {
        /// <summary>
        /// Full unfiltered list, rebuilt by each load; searches read from it and never change it.
        /// </summary>
        private readonly IList<EventViewModel> Events;
        private ObservableCollection<EventViewModel> _eventDataSource = new ObservableCollection<EventViewModel>();
        private ICommand _searchEventCommand;
        private ICommand _goEventDetailsCommand;
        private ICommand _getEventCommand;
        private readonly IEventService _eventService;
        private readonly ISecurityTokenDataStore _securityTokenDataStore;
        private readonly IAppConfig _appConfig;
        public ObservableCollection<EventViewModel> EventDataSource
        {
            get => _eventDataSource;
            set
            {
                if (Equals(EventDataSource, value))
                {
                    return;
                }

                _eventDataSource = value;

                RaisePropertyChanged("EventDataSource");
            }
        }

        public ICommand SearchEventCommand
        {
            get => _searchEventCommand;
            set
            {
                if (Equals(_searchEventCommand, value))
                {
                    return;
                }

                _searchEventCommand = value;

                RaisePropertyChanged("SearchEventCommand");
            }
        }

        public ICommand GoEventDetailsCommand
        {
            get => _goEventDetailsCommand;
            set
            {
                if (Equals(_goEventDetailsCommand, value))
                {
                    return;
                }

                _goEventDetailsCommand = value;

                RaisePropertyChanged("GoEventDetailsCommand");
            }
        }

        public ICommand GetEventsCommand
        {
            get => _getEventCommand;
            set
            {
                if (Equals(_getEventCommand, value))
                {
                    return;
                }

                _getEventCommand = value;

                RaisePropertyChanged("GetEventsCommand");
            }
        }

        public SearchEventPageModel(IEventService eventService, IAppConfig appConfig, ISecurityTokenDataStore securityTokenDataStore)
        {
            Events = new List<EventViewModel>();
            _eventService = eventService;
            _appConfig = appConfig;
            _securityTokenDataStore = securityTokenDataStore;

            // Expects a non-null command parameter, whose ToString text becomes the filter.
            SearchEventCommand = new Command(async (searchText) =>
            {
                await SearchEventAsync(searchText.ToString());
            });

            // The parameter is unboxed as int, so the binding must pass the event id as an int;
            // any other type throws InvalidCastException.
            GoEventDetailsCommand = new Command(async (Id) =>
            {
                await GoEventDetailsAsync((int)Id);
            });

            GetEventsCommand = new Command(async () =>
            {
                await GetEventsAsync();
            });
        }

        /// <summary>
        /// The finalizer removes the RefreshEvent subscription that Init registers for this
        /// instance.
        /// </summary>
        ~SearchEventPageModel()
        {
            MessagingCenter.Unsubscribe<EventDetailsPageModel>(this,"RefreshEvent");
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender,e);
        }

        public override void Init(object appointmentModel)
        {
            // Loads only when the shown list is empty, so returning to a filled page keeps the
            // current list. A search that filtered the list down to zero items triggers a reload
            // here.
            if(EventDataSource.Count <= 0)
            {
                GetEventsCommand.Execute(null);
            }

            // A RefreshEvent from any EventDetailsPageModel reruns the load command.
            MessagingCenter.Subscribe<EventDetailsPageModel>(this, "RefreshEvent", (s) =>
            {
                using (Acr.UserDialogs.UserDialogs.Instance.Loading(AppResources.Loading))
                {
                    GetEventsCommand.Execute(null);
                }
                UserDialogs.Instance.HideLoading();
            });
        }

        private async Task GetEventsAsync()
        {
            // Both lists are emptied before the service calls, so the page shows nothing until the
            // load finishes.
            EventDataSource.Clear();
            Events.Clear();

            using (UserDialogs.Instance.Loading(AppResources.Loading))
            {
                // Constants.CompanyId selects which company's events are fetched.
                var model = await _eventService.GetEvents(Constants.CompanyId);

                var registeredModel = await _eventService.GetMyEvents();

                // Keeps events that still have room and that the user has not registered for. For
                // example, with a capacity of 10, an event at 10 participants is dropped, while
                // one at 9 is kept unless its id appears among the user's events.
                var unregisteredModel = model.Where(x => x.CurrentNumberofParticipant < x.MaxCapacity)
                    .Where(x => registeredModel.All(y => y.EventId != x.EventId)).ToList();

                // The user's own events are appended without the capacity filter, so a full event
                // still appears when the user is registered for it.
                unregisteredModel.AddRange(registeredModel);

                // Sorted by the first slot's start time; an event with no time slots sorts by the
                // default start time.
                foreach (var listItem in unregisteredModel.OrderBy(x => x.EventTimeSlots.Select(t => t.StartTime).FirstOrDefault()))
                {
                    // ImageUrl is the API base URL joined directly to the relative path from the
                    // service. FirstEventDateTimeFrom is the first slot's start, or the default
                    // DateTime when there are no slots.
                    Events.Add(new EventViewModel
                    {
                        EventId = listItem.EventId,
                        ImageUrl = _appConfig.ApiBaseUrl + listItem.ImageUrl,
                        Name = listItem.Title,
                        Description = listItem.Description,
                        FloorNumber = listItem.Floor,
                        RoomNumber = listItem.Room,
                        FirstEventDateTimeFrom = listItem.EventTimeSlots.Select(t => t.StartTime).FirstOrDefault(),
                        EventDateTime = listItem.EventTimeSlots,
                        OrganiserName = listItem.EventOrganisers,
                        IsWifiProvided = listItem.IsWifiProvided,
                        RegistrationStatus = listItem.Status,
                        MaximumNumberofVisitor = listItem.MaxCapacity,
                        CurrentNumberofRegistor = listItem.CurrentNumberofRegister,
                        CurrentNumberofParticipant = listItem.CurrentNumberofParticipant
                    });
                }

                // Flags are set only for Registered and Cancelled; any other status leaves
                // IsRegEvent and IsUnRegEvent at their existing values.
                foreach (var listItem in Events)
                {
                    if(listItem.RegistrationStatus == RegistrationStatus.Registered)
                    {
                        listItem.IsRegEvent = true;
                        listItem.IsUnRegEvent = false;
                    }
                    if(listItem.RegistrationStatus == RegistrationStatus.Cancelled)
                    {
                        listItem.IsRegEvent = false;
                        listItem.IsUnRegEvent = true;
                    }
                }
            }
            // Assigning a new collection raises one EventDataSource change notification instead of
            // one per added item.
            EventDataSource = new ObservableCollection<EventViewModel>(Events);

            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Case-insensitive substring match on Name, done by lowering both sides. A null or empty
        /// text shows every loaded event.
        /// </summary>
        private async Task SearchEventAsync(string searchText)
        {
            IEnumerable<EventViewModel> filterContent = new List<EventViewModel>();

            if (!string.IsNullOrEmpty(searchText))
            {
                filterContent = Events.Where(x => x.Name.ToLower().Contains(searchText.ToLower()));
            }
            else
            {
                filterContent = Events;
            }

            EventDataSource = new ObservableCollection<EventViewModel>(filterContent);
        }

        private async Task GoEventDetailsAsync(int Id)
        {
            if (PressEnabled)
            {
                PressEnabled = false;

                // Looks the id up in the currently shown list. If it is absent, null is pushed and
                // the details page's Init leaves its Event unchanged.
                var data = EventDataSource.Where(x => x.EventId == Id).FirstOrDefault();

                await CoreMethods.PushPageModel<EventDetailsPageModel>(data);
                // PressEnabled becomes true once the push completes, allowing the next selection.
                PressEnabled = true;
            }
        }
    }
}

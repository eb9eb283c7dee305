/*
 * Each time the view appears, the page model fetches the host's pending visit requests and fills
 * the request list and its bracketed count. It then fetches the approved visits and groups them by
 * calendar day into a new EventCollection for the calendar. Both lists are swapped for new
 * collections rather than changed in place, so every reload raises one property change per list.
 * Both commands push HostAppointmentDetailPageModel. The selection command passes the selected
 * request; the detail command passes a visit it fetches by id.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.Abstractions;
using VisitorUserApp.DTO.Booking;
using Xamarin.Forms;
using Xamarin.Plugin.Calendar.Models;

namespace VisitorUserApp.PageModel.Host
{
    /// <summary>
    /// The host's calendar of approved visits and the list of visit requests waiting for an answer.
    /// </summary>
    public class HostMainPageModel : BasePageModel
    {
        private readonly IVisitService _visitService;

        /// <summary>
        /// Starts as an empty collection, so the list has something to show before the first load
        /// finishes.
        /// </summary>
        private ObservableCollection<VisitAppointmentDTO> _appointmentRequests = new ObservableCollection<VisitAppointmentDTO>();
        public ObservableCollection<VisitAppointmentDTO> AppointmentRequests
        {
            get => _appointmentRequests;
            set
            {
                if (Equals(_appointmentRequests, value)) return;
                _appointmentRequests = value;
                RaisePropertyChanged(nameof(AppointmentRequests));
            }
        }

        /// <summary>
        /// Text such as "(3)", set on each appearance from the number of pending requests.
        /// </summary>
        private string _appointmentRequestCount;
        public string AppointmentRequestCount
        {
            get => _appointmentRequestCount;
            set
            {
                if (string.Equals(_appointmentRequestCount, value, StringComparison.Ordinal)) return;
                _appointmentRequestCount = value;
                RaisePropertyChanged(nameof(AppointmentRequestCount));
            }
        }

        /// <summary>
        /// Bound to the list selection; SelectAppointmentRequestAsync reads it and then resets it
        /// to null.
        /// </summary>
        private VisitAppointmentDTO _selectedAppointmentRequest;
        public VisitAppointmentDTO SelectedAppointmentRequest
        {
            get => _selectedAppointmentRequest;
            set
            {
                if (Equals(_selectedAppointmentRequest, value)) return;
                _selectedAppointmentRequest = value;
                RaisePropertyChanged(nameof(SelectedAppointmentRequest));
            }
        }

        /// <summary>
        /// Maps each day to that day's approved visits; rebuilt from scratch on each appearance.
        /// </summary>
        private EventCollection _events = new EventCollection();
        public EventCollection Events
        {
            get => _events;
            set
            {
                if (Equals(_events, value)) return;
                _events = value;
                RaisePropertyChanged(nameof(Events));
            }
        }

        /// <summary>
        /// Both values are taken once, when the page model is created, and never change after that.
        /// </summary>
        public int DisplayMonth { get; } = DateTime.Today.Month;
        public int DisplayYear { get; } = DateTime.Today.Year;

        public ICommand SelectAppointmentRequestCommand { get; }
        public ICommand GoAppointmentDetailCommand { get; }

        public HostMainPageModel(IVisitService visitService)
        {
            _visitService = visitService;
            SelectAppointmentRequestCommand = new Command(async () => await SelectAppointmentRequestAsync());
            // The bound command parameter must be an int visit id.
            GoAppointmentDetailCommand = new Command<int>(async (id) => await GoAppointmentDetailAsync(id));
        }

        /// <summary>
        /// Runs on every appearance, so coming back from a detail page reloads both lists.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            var requests = await _visitService.GetRequestVisitByStaff();
            AppointmentRequests = new ObservableCollection<VisitAppointmentDTO>(requests);
            // For example, 3 pending requests give "(3)" and none give "(0)".
            AppointmentRequestCount = $"({requests.Count})";

            // One calendar entry a day, holding that day's approved visits.
            var approved = await _visitService.GetApprovedVisitByStaff();
            var events = new EventCollection();
            // The key is the date part of DateTimeFrom, so visits at 09:00 and at 15:00 on the
            // same day share one entry. A visit that runs past midnight is listed only under its
            // start day.
            foreach (var day in approved.GroupBy(x => x.DateTimeFrom.Date))
            {
                events.Add(day.Key, day.ToList());
            }
            // Assigning the finished collection raises one change, so the calendar is not redrawn
            // after every Add.
            Events = events;
        }

        private async Task SelectAppointmentRequestAsync()
        {
            // Nothing to open when no request is selected, which is also the state after the reset
            // below.
            if (SelectedAppointmentRequest == null)
                return;
            await CoreMethods.PushPageModel<HostAppointmentDetailPageModel>(SelectedAppointmentRequest);
            // Clearing the selection lets the same request be picked again after returning.
            SelectedAppointmentRequest = null;
        }

        private async Task GoAppointmentDetailAsync(int id)
        {
            // A null result leaves the user on this page.
            var visit = await _visitService.GetVisitDetails(id);
            if (visit != null)
            {
                await CoreMethods.PushPageModel<HostAppointmentDetailPageModel>(visit);
            }
        }
    }
}

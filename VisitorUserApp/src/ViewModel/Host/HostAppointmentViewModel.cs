/*
 * Holds the calendar plugin's event collection, which starts empty, together with the visit
 * appointment request currently selected.
 */
using Xamarin.Plugin.Calendar.Models;
using VisitorUserApp.DTO.Booking;

namespace VisitorUserApp.ViewModel.Host
{
    public class HostAppointmentViewModel
    {
        public EventCollection Events { get; set; } = new EventCollection();
        public VisitAppointmentDTO SelectedAppointmentRequest { get; set; }
    }
}

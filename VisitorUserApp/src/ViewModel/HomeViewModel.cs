using System;
using VisitorUserApp.ViewModel.Appointment;
using VisitorUserApp.ViewModel.Event;
using Xamarin.Forms;

namespace VisitorUserApp.ViewModel
{
    /// <summary>
    /// One card on the home list, an appointment or an event as HomeDataType says.
    /// </summary>
    public class HomeViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public HomeDataType HomeDataType { get; set; }
        public DateTime AppointmentFromDateTime { get; set; }
        public DateTime AppointmentToDateTime { get; set; }
        public DateTime FirstEventDateTimeFrom { get; set; }
        public VisitStatus AppointmentStatus { get; set; }
        public Color AppointmentStatusColor { get; set; }
        public RegistrationStatus EventStatus { get; set; }
        /// <summary>
        /// True when the appointment ends on another day than it starts, so the card shows both
        /// dates.
        /// </summary>
        public bool IsNotSameFramDate => AppointmentFromDateTime.Date != AppointmentToDateTime.Date;
    }
}

using System.Collections.Generic;

namespace VisitorUserApp.ViewModel.Appointment
{
    /// <summary>
    /// A list that carries its own display date, so each date becomes a group header above its
    /// appointments.
    /// </summary>
    public class AppointmentDateGroup : List<RetailAppointmentViewModel>
    {
        public string DisplayDate { get; set; }

        public AppointmentDateGroup(string displayDate, List<RetailAppointmentViewModel> appointments) : base(appointments)
        {
            DisplayDate = displayDate;
        }
    }
}

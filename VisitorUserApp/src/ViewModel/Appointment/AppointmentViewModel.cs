using System;

namespace VisitorUserApp.ViewModel.Appointment
{
    /// <summary>
    /// A visit appointment being made, edited or shown. The time-of-day fields are kept both as
    /// TimeSpan, for the time pickers, and as DateTime, for display.
    /// </summary>
    public class AppointmentViewModel
    {
        public int AppointmentId { get; set; }
        public DateTime AppointmentFromDateTime { get; set; }
        public DateTime AppointmentToDateTime { get; set; }
        public DateTime AppointmentFromTime { get; set; }
        public DateTime AppointmentToTime { get; set; }
        public TimeSpan AppointmentFromTimeSpan { get; set; }
        public TimeSpan AppointmentToTimeSpan { get; set; }
        public string CompanyVisit { get; set; }
        public string PersonToVisit { get; set; }
        public string AppointmentReason { get; set; }
        public string Remarks { get; set; }
        public string SelectedHostId { get; set; }
        public string QRUrl { get; set; }
        public VisitStatus AppointmentStatus { get; set; }
        public bool IsEdit { get; set; }
    }
}

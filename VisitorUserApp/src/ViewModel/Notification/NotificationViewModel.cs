using System;

namespace VisitorUserApp.ViewModel.Notification
{
    /// <summary>
    /// One notification row; the id that matches Type says what a tap opens.
    /// </summary>
    public class NotificationViewModel
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string Duration { get; set; }
        public NotificationType Type { get; set; }
        public DateTime NotificationDateTime { get; set; }
        public int? AnnouncementId { get; set; }
        public int? AppointmentId { get; set; }
        public int? EventId { get; set; }
        public int? VisitId { get; set; }
    }
}

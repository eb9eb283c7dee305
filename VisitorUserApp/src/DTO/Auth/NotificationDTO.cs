/*
 * Describes one notification by its id, title, message, NotificationType and creation time. Four
 * nullable ids let it refer to an event, visit, announcement or appointment, or to none of them.
 */
using System;
using VisitorUserApp.ViewModel.Notification;

namespace VisitorUserApp.DTO.Auth
{
    public class NotificationDTO
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public NotificationType Type { get; set; }
        public int? EventId { get; set; }
        public int? VisitId { get; set; }
        public int? AnnouncementId { get; set; }
        public int? AppointmentId { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}

/*
 * Requests a status change on one appointment, naming the acting AppSub and an AssignedStaffId
 * string.
 */
namespace VisitorUserApp.DTO.Booking
{
    public class AppointmentActionDTO
    {
        public int AppointmentId { get; set; }
        public AppointmentStatus Status { get; set; }
        public string AppSub { get; set; }
        public string AssignedStaffId { get; set; }
    }
}

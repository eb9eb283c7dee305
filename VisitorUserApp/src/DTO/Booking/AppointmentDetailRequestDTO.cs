/*
 * Asks for one appointment's details. AppointmentId is a string here, not an int.
 */
namespace VisitorUserApp.DTO.Booking
{
    public class AppointmentDetailRequestDTO
    {
        public string UserSub { get; set; }
        public string AppointmentId { get; set; }
    }
}

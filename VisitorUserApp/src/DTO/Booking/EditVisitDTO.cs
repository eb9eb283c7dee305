/*
 * Wraps a VisitAppointmentDTO to edit, together with the user sub and company id.
 */
namespace VisitorUserApp.DTO.Booking
{
    public class EditVisitDTO
    {
        public VisitAppointmentDTO Visit { get; set; }
        public string UserSub { get; set; }
        public string CompanyId { get; set; }
    }
}

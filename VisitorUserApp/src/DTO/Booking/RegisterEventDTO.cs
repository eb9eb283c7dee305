/*
 * Registers the user identified by UserSub for one event, given by int id.
 */
namespace VisitorUserApp.DTO.Booking
{
    public class RegisterEventDTO
    {
        public string UserSub { get; set; }
        public int EventId { get; set; }
    }
}

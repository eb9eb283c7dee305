/*
 * Declines a visit by string VisitId, with a DeclineReason and a HostSub.
 */
namespace VisitorUserApp.DTO.Booking
{
    public class DeclineVisitDTO
    {
        public string VisitId { get; set; }
        public string DeclineReason { get; set; }
        public string HostSub { get; set; }
    }
}

/*
 * Cancels one visit by int id, for the given user sub and company.
 */
namespace VisitorUserApp.DTO.Booking
{
    public class VisitCancelDTO
    {
        public int VisitId { get; set; }
        public string UserSub { get; set; }
        public string CompanyId { get; set; }
    }
}

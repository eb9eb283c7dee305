/*
 * Requests staff for one branch on behalf of an AppSub.
 */
namespace VisitorUserApp.DTO.Booking
{
    public class StaffRequestDTO
    {
        public int BranchId { get; set; }
        public string AppSub { get; set; }
    }
}

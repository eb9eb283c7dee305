/*
 * Requests products for one branch on behalf of an AppSub.
 */
namespace VisitorUserApp.DTO.Company
{
    public class ProductRequestDTO
    {
        public string AppSub { get; set; }
        public int BranchId { get; set; }
    }
}

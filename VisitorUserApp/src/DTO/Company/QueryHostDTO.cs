/*
 * Searches hosts by keyword within one branch and company, for the given user sub.
 */
namespace VisitorUserApp.DTO.Company
{
    public class QueryHostDTO
    {
        public string UserSub { get; set; }
        public string Keyword { get; set; }
        public int BranchId { get; set; }
        public int CompanyId { get; set; }
    }
}

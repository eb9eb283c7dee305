/*
 * Identifies a user by sub, together with company and branch ids, all as strings.
 */
namespace VisitorUserApp.DTO.Auth
{
    public class UserSubDTO
    {
        public string Sub { get; set; }
        public string CompanyId { get; set; }
        public string BranchId { get; set; }
    }
}

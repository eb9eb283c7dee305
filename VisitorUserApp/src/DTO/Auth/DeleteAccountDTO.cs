/*
 * Names the account to delete by username, together with an int CompanyProfileId.
 */
namespace VisitorUserApp.DTO.Auth
{
    public class DeleteAccountDTO
    {
        public string Username{ get; set; }
        public int CompanyProfileId { get; set; }
    }
}

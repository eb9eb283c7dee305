/*
 * Carries only the email address for a password reset request.
 */
namespace VisitorUserApp.DTO.Auth
{
    public class ResetPasswordDTO
    {
        public string email { get; set; }
    }
}

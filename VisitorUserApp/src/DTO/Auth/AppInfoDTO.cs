/*
 * Holds an app's name and logo string, as listed by UsernameEmailValidDTO.
 */
namespace VisitorUserApp.DTO.Auth
{
    public class AppInfoDTO
    {
        public string AppName { get; set; }
        public string AppLogo { get; set; }
    }
}

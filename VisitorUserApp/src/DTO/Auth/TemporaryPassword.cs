namespace VisitorUserApp.DTO.Auth
{
    /// <summary>
    /// Answer to a password reset; callers read no member of it.
    /// </summary>
    public class TemporaryPassword
    {
    }
}

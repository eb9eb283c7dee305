namespace VisitorUserApp.DTO.Auth
{
    /// <summary>
    /// Password change; the confirmation is checked on the device and never sent.
    /// </summary>
    public class ChangePasswordDTO
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}

namespace VisitorUserApp.DTO.Membership
{
    /// <summary>
    /// Starts a membership sign-up transaction for the given plan and amount.
    /// </summary>
    public class SignupMembershipDTO
    {
        public string AppSub { get; set; }
        public int MembershipId { get; set; }
        public decimal GrandTotal { get; set; }
    }
}

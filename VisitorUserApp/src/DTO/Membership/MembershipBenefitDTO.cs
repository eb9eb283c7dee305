namespace VisitorUserApp.DTO.Membership
{
    /// <summary>
    /// One benefit of a membership plan: a title and the URL of its icon.
    /// </summary>
    public class MembershipBenefitDTO
    {
        public string IconUrl { get; set; }
        public string Title { get; set; }
    }
}

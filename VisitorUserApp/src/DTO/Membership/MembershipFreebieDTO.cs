namespace VisitorUserApp.DTO.Membership
{
    /// <summary>
    /// Freebie a member can claim; ImageUrl is relative to the storage address.
    /// </summary>
    public class MembershipFreebieDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortDesc { get; set; }
        public string FullDesc { get; set; }
        public string ImageUrl { get; set; }
    }
}

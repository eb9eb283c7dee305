using System.Collections.Generic;

namespace VisitorUserApp.DTO.Membership
{
    /// <summary>
    /// Membership plan the company offers in the app, with its prices and benefits.
    /// </summary>
    public class MembershipDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string HighlightMessage { get; set; }
        public int DurationInMonth { get; set; }
        public int FreebieQuantity { get; set; }
        public decimal OriginalPrice { get; set; }
        public decimal SellingPrice { get; set; }
        public List<MembershipBenefitDTO> Benefits { get; set; }
    }
}

using System.Collections.Generic;

namespace VisitorUserApp.DTO.Membership
{
    /// <summary>
    /// Claims freebies for delivery to one address; FreebieIds starts empty so callers can add.
    /// </summary>
    public class ClaimFreebieDTO
    {
        public string AppSub { get; set; }
        public int CompanyProfileId { get; set; }
        public int UserAddressId { get; set; }
        public List<int> FreebieIds { get; set; } = new List<int>();
    }
}

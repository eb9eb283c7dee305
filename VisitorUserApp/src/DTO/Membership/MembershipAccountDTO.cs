using System;

namespace VisitorUserApp.DTO.Membership
{
    /// <summary>
    /// The signed-in user's membership; DiscountValue is a percentage when IsDiscountPercentage is
    /// set, else an amount.
    /// </summary>
    public class MembershipAccountDTO
    {
        public string MembershipName { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string VoucherBalance { get; set; }
        public bool FreebieClaimed { get; set; }
        public decimal DiscountValue { get; set; }
        public bool IsDiscountPercentage { get; set; }
    }
}

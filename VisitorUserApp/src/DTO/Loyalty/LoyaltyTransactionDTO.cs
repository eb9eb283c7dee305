using System;

namespace VisitorUserApp.DTO.Loyalty
{
    /// <summary>
    /// One earn or spend of points; Point is negative for a spend. CreatedAt arrives in UTC.
    /// </summary>
    public class LoyaltyTransactionDTO
    {
        public DateTime CreatedAt { get; set; }
        public string Desc { get; set; }
        public decimal Point { get; set; }
    }
}

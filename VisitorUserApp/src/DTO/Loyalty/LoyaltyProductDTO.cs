using System;
using System.Collections.Generic;

namespace VisitorUserApp.DTO.Loyalty
{
    /// <summary>
    /// Reward redeemable with points; PromotionRedeemPoint is null when there is no promotion.
    /// PhotoUrls are relative to the photo domain.
    /// </summary>
    public class LoyaltyProductDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public string TNC { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public List<string> PhotoUrls { get; set; }
        public List<string> RedeemableLocation { get; set; }
        public int RedeemPoint { get; set; }
        public int? PromotionRedeemPoint { get; set; }
    }
}

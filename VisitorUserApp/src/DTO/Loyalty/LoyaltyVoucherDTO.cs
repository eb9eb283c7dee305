using System;

namespace VisitorUserApp.DTO.Loyalty
{
    /// <summary>
    /// A redeemed reward held by the user, shown by its QR code.
    /// </summary>
    public class LoyaltyVoucherDTO
    {
        public string QRCode { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public LoyaltyProductDTO Product { get; set; }
    }
}

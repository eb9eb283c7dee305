namespace VisitorUserApp.DTO.LuckyDraw
{
    /// <summary>
    /// Prize the user won, redeemed by its QR code.
    /// </summary>
    public class LuckyDrawVoucherDTO
    {
        public string QRCode { get; set; }
        public bool IsRedeemed { get; set; }
        public LuckyDrawProductDTO LuckyDrawProduct { get; set; }
    }
}

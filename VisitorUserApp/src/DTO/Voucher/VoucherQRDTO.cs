namespace VisitorUserApp.DTO.Voucher
{
    /// <summary>
    /// What a voucher's QR code holds, as JSON: the user and the voucher code.
    /// </summary>
    public class VoucherQRDTO
    {
        public string AppSub { get; set; }
        public string QRCode { get; set; }
    }
}

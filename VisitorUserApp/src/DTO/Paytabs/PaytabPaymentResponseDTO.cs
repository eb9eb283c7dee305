namespace VisitorUserApp.DTO.Paytabs
{
    /// <summary>
    /// Answer to a payment page request: the page to open.
    /// </summary>
    public class PaytabPaymentResponseDTO
    {
        public string redirect_url { get; set; }
    }
}

namespace VisitorUserApp.DTO.Paytabs
{
    /// <summary>
    /// Payment page request in the gateway's own snake_case names; customer_details starts as an
    /// instance so its fields can be set at once.
    /// </summary>
    public class PaytabPaymentRequestDTO
    {
        public string profile_id { get; set; }
        public string cart_id { get; set; }
        public string cart_description { get; set; }
        public decimal cart_amount { get; set; }
        public string @return { get; set; }
        public PaytabCustomerDetailsDTO customer_details { get; set; } = new PaytabCustomerDetailsDTO();
    }
}

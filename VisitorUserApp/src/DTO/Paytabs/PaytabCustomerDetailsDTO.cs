namespace VisitorUserApp.DTO.Paytabs
{
    /// <summary>
    /// Customer part of the payment page request.
    /// </summary>
    public class PaytabCustomerDetailsDTO
    {
        public string name { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string street1 { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string zip { get; set; }
    }
}

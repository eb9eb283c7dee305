using VisitorUserApp.Enum;

namespace VisitorUserApp.DTO.Payment
{
    /// <summary>
    /// A payment gateway the company uses: MerchantCode and MerchantKey serve pelnoRix; the others
    /// serve Paytabs.
    /// </summary>
    public class CompanyPaymentMethodDTO
    {
        public PaymentMethodEnum PaymentMethodEnum { get; set; }
        public string MerchantCode { get; set; }
        public string MerchantKey { get; set; }
        public string AuthorizationKey { get; set; }
        public string PayRequestUrl { get; set; }
        public string ProfileId { get; set; }
        public string PaymentSuccessCallBackUrl { get; set; }
    }
}

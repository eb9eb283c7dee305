namespace VisitorUserApp.DTO.Payment
{
    /// <summary>
    /// What the app asks the payment gateway to charge; RefId is the appointment or transaction id.
    /// </summary>
    public class AppPaymentDTO
    {
        public int RefId { get; set; }
        public decimal Amount { get; set; }
        public string ProductDesc { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
    }
}

namespace VisitorUserApp.DTO.Payment
{
    /// <summary>
    /// Marks an appointment paid; AppointmentId is a string because it comes back as the payment
    /// reference.
    /// </summary>
    public class UpdateAppointmentPaymentDTO
    {
        public string AppSub { get; set; }
        public string AppointmentId { get; set; }
        public string PaymentTransactionId { get; set; }
        public bool IsPaid { get; set; }
    }
}

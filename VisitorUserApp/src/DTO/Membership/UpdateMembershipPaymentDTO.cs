namespace VisitorUserApp.DTO.Membership
{
    /// <summary>
    /// Marks a membership sign-up transaction paid; the ids come from the payment callback.
    /// </summary>
    public class UpdateMembershipPaymentDTO
    {
        public string AppSub { get; set; }
        public string MembershipTransactionId { get; set; }
        public string PaymentTransactionId { get; set; }
        public bool IsPaid { get; set; }
    }
}

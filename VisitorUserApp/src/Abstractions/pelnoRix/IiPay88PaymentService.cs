/*
 * Platform payment hook that sends a request with a merchant code, key, payment DTO and purpose,
 * requeries by reference id and amount, and pops an iOS web view.
 */
using VisitorUserApp.DTO.Payment;
using VisitorUserApp.Enum;

namespace VisitorUserApp.Abstractions.pelnoRix
{
    /// <summary>
    /// Platform pelnoRix payment calls.
    /// </summary>
    public interface IiPay88PaymentService
    {
        /// <summary>
        /// purpose is Appointment (1) or Membership (2), taken from PaymentPurpose.
        /// </summary>
        void SendPaymentRequest(string merchantCode, string merchantKey, AppPaymentDTO dto,PaymentPurpose purpose);
        void Requery(string merchantCode, string refId, decimal amount);

        void PopiOSWebView();
    }
}

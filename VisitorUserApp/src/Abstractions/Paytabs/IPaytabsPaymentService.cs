/*
 * Platform hook with a single argument-free call that starts a payment.
 */
namespace VisitorUserApp.Abstractions.Paytabs
{
    public interface IPaytabsPaymentService
    {
        void StartCCPayment();
    }
}

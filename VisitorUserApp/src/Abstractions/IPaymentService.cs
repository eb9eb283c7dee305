/*
 * Contract for payments: the company's payment method list, updating an appointment's payment
 * status, building a Paytabs web view URL from a request, auth key and request URL, and checking
 * whether an appointment's Paytabs payment is paid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.DTO.Paytabs;
using VisitorUserApp.DTO.Payment;

namespace VisitorUserApp.Abstractions
{
    public interface IPaymentService
    {
        Task<List<CompanyPaymentMethodDTO>> GetCompanyPaymentMethodList();
        Task UpdateAppointmentPaymentStatus(UpdateAppointmentPaymentDTO dto);
        Task<string> GetPaytabWebviewUrl(PaytabPaymentRequestDTO dto, string authKey, string payRequestUrl);
        Task<bool> CheckPaytabPaymentIsPaid(int appointmentId);
    }
}

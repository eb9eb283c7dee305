/*
 * Contract for delivery pricing: the fee for a product order at a given branch, and per-state
 * delivery fees fetched without any branch argument.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.DTO.Delivery;

namespace VisitorUserApp.Abstractions
{
    public interface IDeliveryService
    {
        Task<DeliveryInfoDTO> GetOrderDeliveryFee(List<ProductOrderDTO> order, int branchId);
        Task<List<StateDeliveryFeeDTO>> GetBranchStateDeliveryFee();
    }
}

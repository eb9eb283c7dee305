/*
 * Contract for company lookups: branches, a branch's products and services, service crew and their
 * time slots, appointments and appointment history, vouchers, the company profile and a download
 * link. Lookups narrow step by step: a branch id gives products, a product DTO gives crew, and an
 * availability request DTO gives crew time slots.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.DTO.Application;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.DTO.Company;

namespace VisitorUserApp.Abstractions.Company
{
    public interface ICompanyService
    {
        Task<List<BranchDTO>> GetBranchesByCompany();

        Task<List<ProductDTO>> GetBranchProductAndService(int branchId);
        /// <summary>
        /// Takes the whole product DTO rather than an id to find the crew for that product.
        /// </summary>
        Task<List<RetailStaffDTO>> GetServiceCrewByProductId(ProductDTO dto);
        Task<List<StaffAvailabilityResponse>> GetServiceCrewAvailableDateTime(StaffAvailabilityRequestDTO dto);

        Task<List<RetailAppointmentDTO>> GetAppointmentByAppUser();

        /// <summary>
        /// Returns the same response type as crew availability, but is keyed by a branch time slot
        /// request.
        /// </summary>
        Task<List<StaffAvailabilityResponse>> GetBranchAvailableTimeslot(BranchTimeSlotRequestDTO dto);

        /// <summary>
        /// The company profile id is a string here, while branch ids in this contract are ints.
        /// </summary>
        Task<ApplicationDTO> GetAppDownloadLink(string companyProfileId);

        Task<List<RetailAppointmentDTO>> GetAppointmentHistoryByAppUser();

        Task<CheckVoucherDTO> GetVoucherCodeInfo(string code);

        Task<CompanyProfileDTO> GetCompanyInfo();

        /// <summary>
        /// Get user appointment and Event voucher for filtering
        /// </summary>
        Task<List<CheckVoucherDTO>> GetUserAppointmentVoucher();

        /// <summary>
        /// Get vouchers from appointment and event available for selected company
        /// </summary>
        Task<List<CheckVoucherDTO>> GetUserCompanyAppointmentVoucher();
    }
}

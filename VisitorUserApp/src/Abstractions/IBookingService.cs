/*
 * Contract for bookings: listing a user's appointments and events, finding enterprise hosts,
 * creating, cancelling and reviewing retail appointments, listing branch staff, and changing a
 * product quantity on an appointment. Retail appointments can be created three ways: for a chosen
 * staff member, from one request DTO, or with a fulfillment method and delivery address id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.DTO.Booking;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.Enum;

namespace VisitorUserApp.Abstractions
{
    public interface IBookingService   
    {
        /// <summary>
        /// Get Events &amp; Appointments by User
        /// </summary>
        Task<BookingListDTO> GetAppointmentAndEventByUser();
        Task<List<StaffDTO>> GetEnterpriseHost(QueryHostDTO dto);

        Task<List<RetailAppointmentDTO>> GetRetailAppointments();
        Task<RetailAppointmentDTO> GetRetailAppointmentsDetailById(int id);
        /// <summary>
        /// Needs a product order list, a staff id and a start time, and returns an int rather than
        /// a bool.
        /// </summary>
        Task<int> MakeRetailStaffAppointment(List<ProductOrderDTO> order, string staffId, DateTime startTime, string remarks);
        Task<int> MakeRetailAppointment(MakeRetailAppoinmentDTO dto);

        /// <summary>
        /// This overload returns only a bool and adds a fulfillment method and a delivery address
        /// id to the order.
        /// </summary>
        Task<bool> MakeRetailAppointment(List<ProductOrderDTO> order, DateTime startTime, string remarks, FulfillmentMethod method, int deliveryAddressId);

        Task<bool> CancelRetailAppointment(RetailAppointmentDTO dto);
        Task<List<RetailAppointmentDTO>> GetAppointmentByStaffSub();
        /// <summary>
        /// One DTO carries the action for both approval and rejection.
        /// </summary>
        Task<bool> ApproveOrRejectAppointment(AppointmentActionDTO dto);

        Task<List<RetailStaffDTO>> GetStaffByBranchId(int branchId);
       
        Task<bool> UpdateAppointmentProduct(int productId, int appointmentId, int selectedQuantity);
    }
}

/*
 * Describes a booked retail appointment: staff, times, products, fulfillment method and status,
 * appointment status, location, appointer, branch, payment flag and decimal totals.
 */
using System;
using System.Collections.Generic;
using VisitorUserApp.DTO.Auth;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.Enum;

namespace VisitorUserApp.DTO.Booking
{
    public class RetailAppointmentDTO
    {
        public int Id { get; set; }
        public RetailStaffDTO Staff { get; set; }
        /// <summary>
        /// StartTime and EndTime are nullable, so a record may lack either one, unlike the
        /// non-nullable CreatedAt.
        /// </summary>
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public string Remarks { get; set; }

        /// <summary>
        /// Products starts as an empty list, so a freshly built record holds no products rather
        /// than null.
        /// </summary>
        public List<ProductDTO> Products { get; set; } = new List<ProductDTO>();
        public FulfillmentMethod FulfillmentMethod { get; set; }
        public FulfillmentStatus FulfillmentStatus { get; set; }
        public AppointmentStatus AppointmentStatus { get; set; }
        public string Location { get; set; }
        public string UserAppSub { get; set; }
        public UserDTO Appointer { get; set; }
        public DateTime CreatedAt { get; set; }
        public int BranchId { get; set; }
        public bool IsPaid { get; set; }
        public decimal MemberDiscount { get; set; }
        public decimal GrandTotal { get; set; }
        public decimal DiscountValue { get; set; }
        public decimal DeliveryFee { get; set; }
    }
}

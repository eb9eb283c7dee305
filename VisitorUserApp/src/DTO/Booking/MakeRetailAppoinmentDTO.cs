/*
 * Places a retail appointment order. It records who books, with which staff and branch, which
 * products in what quantity, when, and how the order is fulfilled, along with the priced totals
 * and a CheckVoucherDTO.
 */
using System;
using System.Collections.Generic;
using VisitorUserApp.DTO.Company;
using VisitorUserApp.Enum;

namespace VisitorUserApp.DTO.Booking
{
    public class MakeRetailAppoinmentDTO
    {
        public string AppUserSub { get; set; }
        public string StaffId { get; set; }
        public string CompanyBranchId { get; set; }
        /// <summary>
        /// Starts as an empty list, so order lines can be added without a null check.
        /// </summary>
        public List<ProductOrderDTO> ProductQuantity { get; set; } = new List<ProductOrderDTO>();
        public DateTime StartTime { get; set; }
        public string Remarks { get; set; }
        public FulfillmentMethod FulfillmentMethod { get; set; }
        /// <summary>
        /// deliveryAddressId is a plain int, so it reads 0 when left unset.
        /// </summary>
        public int deliveryAddressId { get; set; }
        /// <summary>
        /// Tax, fees, discounts and GrandTotal are decimals passed as given; this class does no
        /// arithmetic between them.
        /// </summary>
        public decimal Tax { get; set; }
        public decimal DeliveryFee { get; set; }
        public decimal DiscountedValue { get; set; }
        public decimal MemberDiscount { get; set; }
        public decimal GrandTotal { get; set; }
        public CheckVoucherDTO Voucher { get; set; }
    }

    /// <summary>
    /// One order line, pairing a product id string with a quantity.
    /// </summary>
    public class ProductOrderDTO
    {
        public string ProductId { get; set; }
        public int Quantity { get; set; }
    }
}

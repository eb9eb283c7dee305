/*
 * Carries a voucher check request (AppSub, VoucherCode and branch) together with a voucher's
 * details: code, discount, minimum spend, cap, flags, nullable expiry, title and VoucherType.
 */
using System;
using VisitorUserApp.Enum;

namespace VisitorUserApp.DTO.Company
{
    public class CheckVoucherDTO
    {
        public string AppSub { get; set; }
        public string VoucherCode{ get; set; }
        public int CompanyBranchId { get; set; }
        public string CompanyBranchName { get; set; }
        public string Code { get; set; }
        public decimal DiscountValue { get; set; }
        public decimal MinSpendValue { get; set; }
        public decimal MaxDiscountValue { get; set; }
        /// <summary>
        /// IsPencentage and the decimal values are passed as given; no rule in this class combines
        /// them into a discount.
        /// </summary>
        public bool IsPencentage { get; set; }
        public bool IsAutoApply { get; set; }
        public DateTime? ExpiredAt { get; set; }
        public string Title { get; set; }

        public VoucherType VoucherType { get; set; }
    }
}

using System;
using VisitorUserApp.Enum;

namespace VisitorUserApp.ViewModel.Appointment
{
    /// <summary>
    /// A voucher the user can apply at checkout, with its texts already formatted for display.
    /// ExpiredAtDateTime is null for a voucher that never expires.
    /// </summary>
    public class AppointmentVoucherViewModel
    {
        public string Code { get; set; }
        public string Title { get; set; }
        public string MinSpendText { get; set; }
        public string CompanyBranchName { get; set; }
        public string ExpiredAtDisplay { get; set; }
        public DateTime? ExpiredAtDateTime { get; set; }
        public VoucherType VoucherType { get; set; }
    }
}

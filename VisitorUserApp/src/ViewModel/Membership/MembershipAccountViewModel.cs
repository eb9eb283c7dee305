/*
 * Holds a user's membership account details: the membership itself, join and expiry dates,
 * freebies status, remarks and voucher balance.
 */
using System;

using Xamarin.Forms;
using VisitorUserApp.Page.Membership;
using VisitorUserApp.PageModel.Membership;
using VisitorUserApp.Resources.Language;

namespace VisitorUserApp.ViewModel.Membership
{
    public class MembershipAccountViewModel
    {
        /// <summary>
        /// Starts as a new instance, so Membership is not null unless a caller sets it to null.
        /// </summary>
        public MembershipViewModel Membership { get; set; } = new MembershipViewModel();
        public DateTime ExpiringDate { get; set; }
        public DateTime JoinDate { get; set; }
        public bool IsFreebiesClaimed { get; set; }
        public string Remarks { get; set; }
        public string VoucherBalance { get; set; }
    }
}

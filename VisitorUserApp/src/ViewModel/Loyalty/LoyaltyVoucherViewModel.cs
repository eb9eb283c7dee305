/*
 * Holds one issued voucher for display: its cover and extra photos, name, QR code text,
 * description, terms and the locations where it can be redeemed.
 */
using System;
using System.Collections.Generic;

using FreshMvvm;
using VisitorUserApp.Page.Loyalty;
using VisitorUserApp.PageModel.Loyalty;
using VisitorUserApp.Resources.Language;

namespace VisitorUserApp.ViewModel.Loyalty
{
    public class LoyaltyVoucherViewModel
    {
        #region property
        public string CoverPhoto { get; set; }
        public string Name { get; set; }
        public string QRCode { get; set; }
        /// <summary>
        /// Nullable, so a voucher can have no expiry value at all, and views must handle the null
        /// case.
        /// </summary>
        public DateTime? ExpiryAt { get; set; }
        public string Desc { get; set; }
        public string TNC { get; set; }
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public List<string> PhotoUrls { get; set; } = new List<string>();
        public List<string> RedeemableLocation { get; set; } = new List<string>();
        #endregion

        public LoyaltyVoucherViewModel()
        {

        }

    }
}

/*
 * Holds one redeemable loyalty product for display: its name, image URLs, description, terms,
 * locations and start and end dates. Points and ValidTill are kept as ready-made strings, while
 * the dates stay DateTime values.
 */
using System;
using System.Collections.Generic;

using FreshMvvm;
using VisitorUserApp.Page.Loyalty;
using VisitorUserApp.PageModel.Loyalty;
using VisitorUserApp.Resources.Language;

namespace VisitorUserApp.ViewModel.Loyalty
{
    public class LoyaltyProductViewModel
    {
        #region property

        public int Id { get; set; }
        public string Name { get; set; }

        public string Points { get; set; }
        public string ValidTill { get; set; }
        public string CoverPhoto { get; set; }
        public string TNC { get; set; }
        public string Desc { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Both lists start empty rather than null, so callers can add to them or iterate them
        /// without a null check.
        /// </summary>
        public List<string> PhotoUrls { get; set; } = new List<string>();
        public List<string> RedeemableLocation { get; set; } = new List<string>();
        #endregion

        public LoyaltyProductViewModel()
        {

        }
    }
}

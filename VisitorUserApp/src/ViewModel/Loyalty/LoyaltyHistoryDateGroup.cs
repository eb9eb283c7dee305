/*
 * Groups loyalty transactions under one display date; the group is itself the list of
 * transactions, so a grouped list can bind to it directly.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using VisitorUserApp.DTO.Loyalty;

namespace VisitorUserApp.ViewModel.Loyalty
{
    public class LoyaltyHistoryDateGroup : List<LoyaltyTransactionViewModel>
    {
        public string DisplayDate { get; set; }

        /// <summary>
        /// The base constructor copies the given items into this group, so later changes to the
        /// passed list do not show up here.
        /// </summary>
        public LoyaltyHistoryDateGroup(string displayDate, List<LoyaltyTransactionViewModel> transaction) : base(transaction)
        {
            DisplayDate = displayDate;
        }
    }
}

/*
 * Collects what a freebies checkout needs: the delivery address, the freebies on offer, the chosen
 * freebie, the required quantity and remarks.
 */
using System.Collections.Generic;
using VisitorUserApp.ViewModel.Menu;

namespace VisitorUserApp.ViewModel.Membership
{
    public class TransactionViewModel
    {
        /// <summary>
        /// The address and the chosen freebie start as empty instances rather than null.
        /// </summary>
        public UserAddressViewModel Address { get; set; } = new UserAddressViewModel();
        public List<FreebiesViewModel> CheckOutFreebiesProducts { get; set; } = new List<FreebiesViewModel>();
        public FreebiesViewModel SelectedFreebiesProduct { get; set; } = new FreebiesViewModel();
        public int RequiredQuantity { get; set; }
        public string Remarks { get; set; }
    }
}

/*
 * Carries a single flag, WalletRefresh, which defaults to false.
 */
using VisitorUserApp.DTO.Loyalty;

namespace VisitorUserApp.ViewModel.Loyalty
{
    public class LoyaltyRefreshViewModel
    {
        public bool WalletRefresh { get; set; }

        public LoyaltyRefreshViewModel()
        {
        }
    }
}

/*
 * Contract for the loyalty program: the company's redeemable products, the user's account, a QR
 * string for the account, transaction history, wallet vouchers and tier info. Redemption takes
 * only a product id and reports the outcome as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.DTO.Loyalty;
using VisitorUserApp.ViewModel.Loyalty;

namespace VisitorUserApp.Abstractions
{
    public interface ILoyaltyService
    {
        Task<List<LoyaltyProductDTO>> GetLoyaltyProductByCompany();
        Task<LoyaltyAppAccDTO> GetLoyaltyAccountInfo();
        Task<string> LoadAccountQr();
        Task<List<LoyaltyTransactionDTO>> GetTransactionHistory();
        Task<bool> RedeemProduct(int productId);

        Task<List<LoyaltyVoucherDTO>> GetWalletVoucher();

        Task<List<TierViewModel>> GetTiersInfo();
    }
}

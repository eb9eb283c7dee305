using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.ViewModel.Menu;

namespace VisitorUserApp.Abstractions.Data
{
    /// <summary>
    /// Local store for credentials, ids, cart, branch and last delivery address.
    /// </summary>
    public interface ISecurityTokenDataStore
    {
        Task SaveSecurityTokenAsync(string securityToken);
        Task<string> GetSecurityTokenAsync();
        Task DeleteSecurityTokenAsync();
        /// <summary>
        /// Save username
        /// </summary>
        Task SaveUsernameAsync(string username);

        /// <summary>
        /// Get Username
        /// </summary>
        Task<string> GetUsernameAsync();

        /// <summary>
        /// Holds the password alongside the username for later sign-in.
        /// </summary>
        Task SavePasswordAsync(string pass);

        Task<string> GetPasswordAsync();

        /// <summary>
        /// Save User ID from token
        /// </summary>
        Task SaveUserIdAsync(string userId);
        /// <summary>
        /// Get User ID from token
        /// </summary>
        Task<string> GetUserIdAsync();


        /// <summary>
        /// Sub id is kept apart from the user id, and staff lookups use it.
        /// </summary>
        Task SaveUserSubAsync(string userSub);
        /// <summary>
        /// Get User Sub ID from token
        /// </summary>
        Task<string> GetUserSubAsync();

        /// <summary>
        /// Save Staff Branch ID
        /// </summary>
        Task SaveStaffIdAsync(string staffId);
        /// <summary>
        /// Get Staff Branch ID
        /// </summary>
        Task<string> GetStaffIdAsync();


        /// <summary>
        /// Save Event Refcode
        /// </summary>
        Task SaveRefCode(string refCode);

        /// <summary>
        /// Get Event RefCode
        /// </summary>
        Task<string> GetRefCode();

        /// <summary>
        /// Staff company id is stored as a string like the other ids.
        /// </summary>
        Task SaveStaffCompanyId(string id);
        Task<string> GetStaffCompanyId();

        /// <summary>
        /// Read notification ids are saved as a whole list, replacing what was there.
        /// </summary>
        Task SaveReadNotificationIds(List<string> ids);
        Task<List<string>> GetReadNotificationIds();

        /// <summary>
        /// Keeps the chosen branch, so the cart stays tied to one shop.
        /// </summary>
        Task SaveBranchInfo(ShopViewModel vm);
        Task<ShopViewModel> GetBranchInfo();
      
        /// <summary>
        /// Saves one cart line at a time; ClearShoppingCartItems empties the cart.
        /// </summary>
        Task SaveShoppingCartItems(ShoppingCartViewModel vm);
        Task ClearShoppingCartItems();
        Task<List<ShoppingCartViewModel>> GetShoppingCartItem();
        /// <summary>
        /// Removal is keyed by product view model.
        /// </summary>
        Task RemoveItemFromShoppingCart(ProductViewModel vm);

        Task<UserAddressViewModel> GetLastDeliveryAddress();
        /// <summary>
        /// Remembered for prefilling the next order.
        /// </summary>
        Task SetLastDeliveryAddress(UserAddressViewModel dto);
    }
}

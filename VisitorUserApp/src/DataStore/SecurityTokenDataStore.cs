/*
 * Every read goes through one of two helpers that catch KeyNotFoundException and return a default,
 * so a missing or removed key never reaches a caller as an exception. Branch and cart are linked:
 * saving a different branch first clears the cart. Cart edits load the whole list, change it in
 * memory and write the full list back under the single cart key.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.ViewModel.Menu;

namespace VisitorUserApp.DataStore
{
    /// <summary>
    /// Session values, chosen branch, cart and last delivery address, each under its own key. The
    /// token and the password go to the encrypted cache. A value never saved reads as null, and the
    /// lists read as empty.
    /// </summary>
    public class SecurityTokenDataStore : BaseDataStore, ISecurityTokenDataStore
    {
        /// <summary>
        /// Each key names one stored value; changing a key string leaves data saved under the old
        /// string unread, so it would look as if it had never been saved.
        /// </summary>
        private const string _securityTokenKey = "_securityTokenKey";
        private const string _usernameKey = "_usernameKey";
        private const string _passwordKey = "_passwordKey";
        private const string _userIdKey = "_userIdKey";
        private const string _userSubKey = "_userSubKey";
        private const string _staffIdKey = "_staffIdKey";
        private const string _refCodeKey = "_refCodeKey";
        private const string _staffCompanyIdKey = "_staffCompanyIdKey";
        private const string _readNotificationIdsKey = "_readNotificationIdsKey";
        private const string _branchInfoKey = "_branchInfoKey";
        private const string _shoppingCartKey = "_shoppingCartKey";
        private const string _lastDeliveryAddressKey = "_lastDeliveryAddressKey";

        /// <summary>
        /// Only a missing key becomes defaultValue; any other exception from the cache propagates
        /// to the caller.
        /// </summary>
        private async Task<T> GetValueOrDefaultAsync<T>(string key, T defaultValue)
        {
            try
            {
                return await GetCacheValueAsync<T>(key);
            }
            catch (KeyNotFoundException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Counterpart of the helper above for the secure cache, fixed to string because this class
        /// keeps only the token and the password there.
        /// </summary>
        private async Task<string> GetSecureValueOrNullAsync(string key)
        {
            try
            {
                return await GetSecureValueAsync<string>(key);
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        public async Task SaveSecurityTokenAsync(string securityToken)
        {
            await SetSecureValueAsync(_securityTokenKey, securityToken);
        }

        public async Task<string> GetSecurityTokenAsync()
        {
            return await GetSecureValueOrNullAsync(_securityTokenKey);
        }

        /// <summary>
        /// Invalidating the key makes the next GetSecurityTokenAsync fall into the catch and return
        /// null.
        /// </summary>
        public async Task DeleteSecurityTokenAsync()
        {
            await RemoveSecureValueAsync<string>(_securityTokenKey);
        }

        public async Task SaveUsernameAsync(string username)
        {
            await SetCacheValueAsync(_usernameKey, username);
        }

        public async Task<string> GetUsernameAsync()
        {
            return await GetValueOrDefaultAsync<string>(_usernameKey, null);
        }

        public async Task SavePasswordAsync(string pass)
        {
            await SetSecureValueAsync(_passwordKey, pass);
        }

        public async Task<string> GetPasswordAsync()
        {
            return await GetSecureValueOrNullAsync(_passwordKey);
        }

        public async Task SaveUserIdAsync(string userId)
        {
            await SetCacheValueAsync(_userIdKey, userId);
        }

        public async Task<string> GetUserIdAsync()
        {
            return await GetValueOrDefaultAsync<string>(_userIdKey, null);
        }

        public async Task SaveUserSubAsync(string userSub)
        {
            await SetCacheValueAsync(_userSubKey, userSub);
        }

        public async Task<string> GetUserSubAsync()
        {
            return await GetValueOrDefaultAsync<string>(_userSubKey, null);
        }

        public async Task SaveStaffIdAsync(string staffId)
        {
            await SetCacheValueAsync(_staffIdKey, staffId);
        }

        public async Task<string> GetStaffIdAsync()
        {
            return await GetValueOrDefaultAsync<string>(_staffIdKey, null);
        }

        public async Task SaveRefCode(string refCode)
        {
            await SetCacheValueAsync(_refCodeKey, refCode);
        }

        public async Task<string> GetRefCode()
        {
            return await GetValueOrDefaultAsync<string>(_refCodeKey, null);
        }

        public async Task SaveStaffCompanyId(string id)
        {
            await SetCacheValueAsync(_staffCompanyIdKey, id);
        }

        public async Task<string> GetStaffCompanyId()
        {
            return await GetValueOrDefaultAsync<string>(_staffCompanyIdKey, null);
        }

        public async Task SaveReadNotificationIds(List<string> ids)
        {
            await SetCacheValueAsync(_readNotificationIdsKey, ids);
        }

        public async Task<List<string>> GetReadNotificationIds()
        {
            // A missing key and a stored null both come back as a new empty list; edits to the
            // returned list are kept only once it is passed to SaveReadNotificationIds.
            return await GetValueOrDefaultAsync<List<string>>(_readNotificationIdsKey, null) ?? new List<string>();
        }

        /// <summary>
        /// Choosing another branch empties the cart, so the cart only ever holds lines of the
        /// stored branch, which is the branch an order is sent for.
        /// </summary>
        public async Task SaveBranchInfo(ShopViewModel vm)
        {
            // Example: with branch 3 stored, saving a vm for branch 5 clears the cart and then
            // stores 5, while saving branch 3 again keeps the cart. With nothing stored yet,
            // current is null and the cart is left alone.
            var current = await GetBranchInfo();
            // Through vm?.BranchId, a null vm compares unequal to a stored branch with a set id,
            // so saving null clears the cart and stores null, which then reads back as no branch.
            if (current != null && current.BranchId != vm?.BranchId)
            {
                await ClearShoppingCartItems();
            }
            await SetCacheValueAsync(_branchInfoKey, vm);
        }

        public async Task<ShopViewModel> GetBranchInfo()
        {
            return await GetValueOrDefaultAsync<ShopViewModel>(_branchInfoKey, null);
        }

        /// <summary>
        /// One line per product: saving a product already in the cart replaces its line, so the
        /// quantity given is the new quantity, not an addition.
        /// </summary>
        public async Task SaveShoppingCartItems(ShoppingCartViewModel vm)
        {
            // The cart is read through GetShoppingCartItem, so a missing cart starts as a new
            // empty list.
            var cart = await GetShoppingCartItem();
            // Lines are matched by Product.Id. Example: if the cart holds product 7 with quantity
            // 2, saving product 7 with quantity 5 leaves one line with 5, while saving product 9
            // appends a second line.
            var index = cart.FindIndex(x => x.Product.Id == vm.Product.Id);
            if (index >= 0)
            {
                cart[index] = vm;
            }
            else
            {
                cart.Add(vm);
            }
            await SetCacheValueAsync(_shoppingCartKey, cart);
        }

        public async Task ClearShoppingCartItems()
        {
            // The key is invalidated rather than overwritten with an empty list;
            // GetShoppingCartItem turns the missing key into an empty list, so callers see the
            // same result either way.
            await RemoveCacheValueAsync<List<ShoppingCartViewModel>>(_shoppingCartKey);
        }

        public async Task<List<ShoppingCartViewModel>> GetShoppingCartItem()
        {
            return await GetValueOrDefaultAsync<List<ShoppingCartViewModel>>(_shoppingCartKey, null) ?? new List<ShoppingCartViewModel>();
        }

        public async Task RemoveItemFromShoppingCart(ProductViewModel vm)
        {
            var cart = await GetShoppingCartItem();
            // Removes every line whose product id matches vm.Id. If none matches, the unchanged
            // list is still written back, which also stores an empty list for a cart that was
            // never saved.
            cart.RemoveAll(x => x.Product.Id == vm.Id);
            await SetCacheValueAsync(_shoppingCartKey, cart);
        }

        public async Task<UserAddressViewModel> GetLastDeliveryAddress()
        {
            // Returns null until SetLastDeliveryAddress is called; the address is not cleared when
            // the branch or the cart changes.
            return await GetValueOrDefaultAsync<UserAddressViewModel>(_lastDeliveryAddressKey, null);
        }

        public async Task SetLastDeliveryAddress(UserAddressViewModel dto)
        {
            // Replaces any earlier address with the view model as given.
            await SetCacheValueAsync(_lastDeliveryAddressKey, dto);
        }
    }
}

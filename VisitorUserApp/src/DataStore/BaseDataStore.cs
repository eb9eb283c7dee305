using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;

namespace VisitorUserApp.DataStore
{
    /// <summary>
    /// Base of the local stores: objects are kept by key in the Akavache user-account cache, and
    /// secrets in its encrypted cache. Reading a key that was never written (or was removed)
    /// throws KeyNotFoundException, which the derived stores turn into their empty value.
    /// </summary>
    public abstract class BaseDataStore
    {
        protected async Task<T> GetCacheValueAsync<T>(string key)
        {
            return await BlobCache.UserAccount.GetObject<T>(key);
        }

        protected async Task SetCacheValueAsync<T>(string key, T value)
        {
            await BlobCache.UserAccount.InsertObject(key, value);
        }

        protected async Task RemoveCacheValueAsync<T>(string key)
        {
            await BlobCache.UserAccount.InvalidateObject<T>(key);
        }

        protected async Task<T> GetSecureValueAsync<T>(string key)
        {
            return await BlobCache.Secure.GetObject<T>(key);
        }

        protected async Task SetSecureValueAsync<T>(string key, T value)
        {
            await BlobCache.Secure.InsertObject(key, value);
        }

        protected async Task RemoveSecureValueAsync<T>(string key)
        {
            await BlobCache.Secure.InvalidateObject<T>(key);
        }
    }
}

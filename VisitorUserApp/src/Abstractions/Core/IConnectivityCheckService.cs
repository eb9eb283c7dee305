using System.Threading.Tasks;

namespace VisitorUserApp.Abstractions.Core
{
    /// <summary>
    /// Checks for internet and whether the API host can be reached.
    /// </summary>
    public interface IConnectivityCheckService
    {
        /// <summary>
        /// Check Internet Connection
        /// </summary>
        /// <returns>True if internet is available</returns>
        Task<bool> IsInternetAvailableAsync();

        /// <summary>
        /// Check if Remote host is available
        /// </summary>
        Task<bool> IsHttpsRemoteReachableAsync(string url, int port = 9809);
        /// <summary>
        /// Overload without arguments; the host and port it checks are the implementation's own.
        /// </summary>
        Task<bool> IsHttpsRemoteReachableAsync();
    }
}

/*
 * Contract for getting app settings as string lists through two calls, one named for remote
 * loading, plus an install link returned as a string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VisitorUserApp.Abstractions.Application
{
    public interface IApplicationService
    {
        Task<List<string>> LoadRemoteAppSettings();
        Task<List<string>> GetAppSettings();

        /// <summary>
        /// Get App Install Link (Android)
        /// </summary>
        Task<string> GetOSDownloadLink();
    }
}

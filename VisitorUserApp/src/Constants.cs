/*
 * Compile-time defaults for the API endpoint and the app type, plus a company id read from Utils.
 */
using VisitorUserApp.Abstractions.Core;

namespace VisitorUserApp
{
    public static class Constants
    {
        public const int ApiPort = 443;
        public const string ApiBaseUrl = "https://visitorapi.example/";
        public const string StorageAccUrl = "https://visitorstorage.example/";
        public const AppType TypeofApplication = AppType.Retail;
        /// <summary>
        /// Not const. It is assigned from Utils.GetCompanyId when the class first initializes, and
        /// it can be reassigned later.
        /// </summary>
        public static int CompanyId = Utils.GetCompanyId();
    }
}

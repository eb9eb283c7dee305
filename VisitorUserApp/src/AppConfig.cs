/*
 * Supplies the IAppConfig endpoints. When VISITORUSERAPP_API_URL is set, its value replaces each
 * built-in URL.
 */
using VisitorUserApp.Abstractions.Core;

namespace VisitorUserApp
{
    class AppConfig : IAppConfig
    {
        public string ApiBaseUrl => System.Environment.GetEnvironmentVariable("VISITORUSERAPP_API_URL") is string url ? url.TrimEnd('/') + "/" : "https://visitorapi.example/";

        public int ApiPort => 443;

        public string StorageAccUrl => System.Environment.GetEnvironmentVariable("VISITORUSERAPP_API_URL") is string url ? url.TrimEnd('/') + "/" : "https://visitorstorage.example/";
    }
}

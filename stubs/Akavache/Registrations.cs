// Stands in for Akavache's Registrations (package Akavache): Start(appName) names the application whose caches are used.
namespace Akavache
{
    public static class Registrations
    {
        public static void Start(string applicationName)
        {
            BlobCache.ApplicationName = applicationName;
        }
    }
}

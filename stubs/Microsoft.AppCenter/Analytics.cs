// Stands in for Microsoft.AppCenter.Analytics's Analytics (package Microsoft.AppCenter.Analytics): named as a service
// to start; the app sends no events.
namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}

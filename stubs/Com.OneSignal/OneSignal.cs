// Stands in for Com.OneSignal's OneSignal (package Com.OneSignal): the one push registration of the app.
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public static class OneSignal
    {
        public static IOneSignal Current { get; } = new OneSignalImplementation();
    }
}

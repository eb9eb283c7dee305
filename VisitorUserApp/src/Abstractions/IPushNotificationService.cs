/*
 * Platform hook that starts OneSignal push notifications and unsubscribes from them.
 */
namespace VisitorUserApp.Abstractions
{
    public interface IPushNotificationService
    {
        void InitOneSignal();
        void Unsubcribe();
    }
}

using System.Threading.Tasks;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Data;

namespace VisitorUserApp.Services
{
    /// <summary>
    /// OneSignal registration of the signed-in user. The app id is the theme's "OneSignalAppId"
    /// resource, and the user is named to OneSignal by the stored sub, so pushes can target them.
    /// </summary>
    public class PushNotificationService : IPushNotificationService
    {
        private readonly ISecurityTokenDataStore _securityTokenDataStore;

        public PushNotificationService(ISecurityTokenDataStore securityTokenDataStore)
        {
            _securityTokenDataStore = securityTokenDataStore;
        }

        /// <summary>
        /// Runs on each entry to the signed-in tabs, so it also turns the subscription back on after
        /// an earlier Unsubcribe.
        /// </summary>
        public void InitOneSignal()
        {
            Xamarin.Forms.Application.Current.Resources.TryGetValue("OneSignalAppId", out var appId);

            OneSignal.Current.StartInit(appId as string)
                .InFocusDisplaying(OSInFocusDisplayOption.Notification)
                .EndInit();

            // Read on a pool thread and blocked on, as App does, since this method is not async.
            var userSub = Task.Run(() => _securityTokenDataStore.GetUserSubAsync()).Result;
            if (!string.IsNullOrEmpty(userSub))
            {
                OneSignal.Current.SetExternalUserId(userSub);
            }
            OneSignal.Current.SetSubscription(true);
        }

        /// <summary>
        /// Called after logout: the device no longer receives pushes for the signed-out user.
        /// </summary>
        public void Unsubcribe()
        {
            OneSignal.Current.RemoveExternalUserId();
            OneSignal.Current.SetSubscription(false);
        }
    }
}

// Stands in for Com.OneSignal's device registration (package Com.OneSignal): no push service is reachable here, so
// it keeps what the app sets (app id, external user id, subscription) and prints each change.
using System;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public class OneSignalImplementation : IOneSignal
    {
        public string AppId { get; private set; }

        public bool Initialized { get; private set; }

        public string ExternalUserId { get; private set; }

        public bool Subscribed { get; private set; } = true;

        public OneSignalBuilder StartInit(string appId)
        {
            return new OneSignalBuilder(appId, builder =>
            {
                AppId = builder.AppId;
                Initialized = true;
                Console.WriteLine($"[OneSignal] initialised for app {builder.AppId} (in focus: {builder.DisplayOption})");
            });
        }

        public void SetExternalUserId(string externalId)
        {
            ExternalUserId = externalId;
            Console.WriteLine($"[OneSignal] external user id: {externalId}");
        }

        public void RemoveExternalUserId()
        {
            ExternalUserId = null;
            Console.WriteLine("[OneSignal] external user id removed");
        }

        public void SetSubscription(bool enable)
        {
            Subscribed = enable;
            Console.WriteLine($"[OneSignal] subscription {(enable ? "on" : "off")}");
        }
    }
}

// Stands in for Com.OneSignal.Abstractions' IOneSignal, its init builder and OSInFocusDisplayOption (package Com.OneSignal).
namespace Com.OneSignal.Abstractions
{
    /// <summary>
    /// Unlike OneSignal's enum, this stub has no None option, only InAppAlert and Notification.
    /// </summary>
    public enum OSInFocusDisplayOption
    {
        InAppAlert,
        Notification
    }

    public interface IOneSignal
    {
        OneSignalBuilder StartInit(string appId);

        void SetExternalUserId(string externalId);

        void RemoveExternalUserId();

        void SetSubscription(bool enable);
    }

    public class OneSignalBuilder
    {
        readonly System.Action<OneSignalBuilder> _endInit;

        internal OneSignalBuilder(string appId, System.Action<OneSignalBuilder> endInit)
        {
            AppId = appId;
            _endInit = endInit;
        }

        public string AppId { get; }

        public OSInFocusDisplayOption DisplayOption { get; private set; } = OSInFocusDisplayOption.InAppAlert;

        public OneSignalBuilder InFocusDisplaying(OSInFocusDisplayOption displayOption)
        {
            DisplayOption = displayOption;
            return this;
        }

        public void EndInit()
        {
            _endInit(this);
        }
    }
}

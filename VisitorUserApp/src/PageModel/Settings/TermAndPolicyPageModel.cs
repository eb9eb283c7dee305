/*
 * Backs a settings page that links to the terms of service, privacy, refund and delivery policy
 * pages. Each command opens its page in a new navigation container. PressEnabled guards every
 * command, so repeated taps during a push are ignored. Each time the view appears, the refund and
 * delivery links are shown only when the matching resource string is non-empty.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VisitorUserApp.PageModel.RetailAdmin;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VisitorUserApp.PageModel.Settings
{
    public class TermAndPolicyPageModel : BasePageModel
    {
        #region INotifyProperty
        private ICommand _goTermofServicePageCommand;
        public ICommand GoTermofServicePageCommand
        {
            get { return _goTermofServicePageCommand; }
            set
            {
                if (object.Equals(_goTermofServicePageCommand, value)) return;
                _goTermofServicePageCommand = value;
                RaisePropertyChanged(nameof(GoTermofServicePageCommand));
            }
        }

        private ICommand _goPrivacyPolicyPageCommand;
        public ICommand GoPrivacyPolicyPageCommand
        {
            get { return _goPrivacyPolicyPageCommand; }
            set
            {
                if (object.Equals(_goPrivacyPolicyPageCommand, value)) return;
                _goPrivacyPolicyPageCommand = value;
                RaisePropertyChanged(nameof(GoPrivacyPolicyPageCommand));
            }
        }

        private ICommand _goRefundPolicyPageCommand;
        public ICommand GoRefundPolicyPageCommand
        {
            get { return _goRefundPolicyPageCommand; }
            set
            {
                if (object.Equals(_goRefundPolicyPageCommand, value)) return;
                _goRefundPolicyPageCommand = value;
                RaisePropertyChanged(nameof(GoRefundPolicyPageCommand));
            }
        }

        private ICommand _goDeliveryPolicyPageCommand;
        public ICommand GoDeliveryPolicyPageCommand
        {
            get { return _goDeliveryPolicyPageCommand; }
            set
            {
                if (object.Equals(_goDeliveryPolicyPageCommand, value)) return;
                _goDeliveryPolicyPageCommand = value;
                RaisePropertyChanged(nameof(GoDeliveryPolicyPageCommand));
            }
        }

        /// <summary>
        /// Bound to the refund link's visibility and recomputed on every appearance from the
        /// RefundPolicy resource.
        /// </summary>
        private bool _refundPolicyVisibility;
        public bool RefundPolicyVisibility
        {
            get { return _refundPolicyVisibility; }
            set
            {
                if (_refundPolicyVisibility == value) return;
                _refundPolicyVisibility = value;
                RaisePropertyChanged(nameof(RefundPolicyVisibility));
            }
        }

        /// <summary>
        /// Same as RefundPolicyVisibility, but driven by the DeliveryPolicy resource.
        /// </summary>
        private bool _deliveryPolicyVisibility;
        public bool DeliveryPolicyVisibility
        {
            get { return _deliveryPolicyVisibility; }
            set
            {
                if (_deliveryPolicyVisibility == value) return;
                _deliveryPolicyVisibility = value;
                RaisePropertyChanged(nameof(DeliveryPolicyVisibility));
            }
        }

        #endregion

        public TermAndPolicyPageModel()
        {
            // Each command wraps an async method so the view can bind to it; the commands are
            // created once per page model instance.
            GoTermofServicePageCommand = new Command(async () => await GoTermofServicePageAsync());
            GoPrivacyPolicyPageCommand = new Command(async () => await GoPrivacyPolicyPageAsync());
            GoRefundPolicyPageCommand = new Command(async () => await GoRefundPolicyPageAsync());
            GoDeliveryPolicyPageCommand = new Command(async () => await GoDeliveryPolicyAsync());
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Checked on each appearance, so visibility follows whatever resources are loaded at
            // that moment.
            CheckRefundPolicyAvailable();
            CheckDeliveryPolicyAvailable();
        }

        private void CheckRefundPolicyAvailable()
        {
            // Picks the first application-level merged dictionary whose own first merged
            // dictionary is not null, then reads RefundPolicy from that inner dictionary. For
            // example, if the first top-level dictionary has no nested ones and the second does,
            // the second's first nested dictionary is used. The key must exist in that inner
            // dictionary.
            var policyTexts = (string)Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.MergedDictionaries.FirstOrDefault() != null).MergedDictionaries.FirstOrDefault()["RefundPolicy"];
            // A null string and an empty string both hide the link.
            if (!string.IsNullOrEmpty(policyTexts))
            {
                RefundPolicyVisibility = true;
            }
            else
            {
                RefundPolicyVisibility = false;
            }
        }
        private void CheckDeliveryPolicyAvailable()
        {
            // Same nested lookup as the refund check, but it reads the DeliveryPolicy key.
            var policyTexts = (string)Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.MergedDictionaries.FirstOrDefault() != null).MergedDictionaries.FirstOrDefault()["DeliveryPolicy"];
            if (!string.IsNullOrEmpty(policyTexts))
            {
                DeliveryPolicyVisibility = true;
            }
            else
            {
                DeliveryPolicyVisibility = false;
            }
        }

        private async Task GoRefundPolicyPageAsync()
        {
            // The guard blocks repeated taps while the push is awaited.
            if (PressEnabled)
            {
                PressEnabled = false;
                // The page opens in a new navigation container with null init data, rather than on
                // the settings stack.
                await CoreMethods.PushPageModelWithNewNavigation<RefundPolicyPageModel>(null);
                PressEnabled = true;
            }
        }
        private async Task GoDeliveryPolicyAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // Same guarded pattern as the refund page, here for the delivery policy.
                await CoreMethods.PushPageModelWithNewNavigation<DeliveryPolicyPageModel>(null);
                PressEnabled = true;
            }
        }
        private async Task GoPrivacyPolicyPageAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // Same guarded pattern, here opening the privacy policy page.
                await CoreMethods.PushPageModelWithNewNavigation<PrivacyPolicyPageModel>(null);
                PressEnabled = true;
            }
        }

        private async Task GoTermofServicePageAsync()
        {
            if (PressEnabled)
            {
                PressEnabled = false;
                // Same guarded pattern, here opening the terms of service page.
                await CoreMethods.PushPageModelWithNewNavigation<TermsOfServicePageModel>(null);
                PressEnabled = true;
            }
        }
    }
}

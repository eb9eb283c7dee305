/*
 * Holds the address a payment web view shows, taken from the string passed as navigation data to
 * Init.
 */
using System;

namespace VisitorUserApp.PageModel.Payment
{
    public class PaymentWebviewPageModel : BasePageModel
    {
        #region INotifyProperty
        private string _url;
        public string Url
        {
            get { return _url; }
            set
            {
                // The ordinal comparison is case-sensitive, so a URL differing only in letter case
                // still raises a change notice.
                if (string.Equals(_url, value, StringComparison.Ordinal)) return;
                _url = value;
                RaisePropertyChanged(nameof(Url));
            }
        }
        #endregion

        public PaymentWebviewPageModel()
        {
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            var data = initData as string;
            // Null or non-string data leaves Url as it was.
            if(data != null)
            {
                Url = data;
            }
        }
    }
}

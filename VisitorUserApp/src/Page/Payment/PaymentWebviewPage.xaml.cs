/*
 * Watches the page's web view navigation, and when it lands on the payment-response URL, runs the
 * bound page model's back command and then broadcasts a "PAYTABS" message that subscribers can
 * react to.
 */
namespace VisitorUserApp.Page.Payment
{
    using VisitorUserApp.PageModel.Payment;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Payment webview page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentWebviewPage : ContentPage
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="PaymentWebviewPage"/> class.
        /// </summary>
        public PaymentWebviewPage()
        {

            InitializeComponent();
        }

        private void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // This is an exact, case-sensitive string comparison, so the same address with a query
            // string or different casing does not match.
            if (e.Url == "https://payments.example/api/v1/payment/GetPaytabsPaymentResponse")
            {
                (this.BindingContext as PaymentWebviewPageModel).BackCommand.Execute(null);
                MessagingCenter.Send(this, "PAYTABS");
            }
        }
    }
}

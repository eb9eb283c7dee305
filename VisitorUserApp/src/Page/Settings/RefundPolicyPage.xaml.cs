/*
 * Displays refund policy text by reading the "RefundPolicy" string from a nested application
 * resource dictionary into a label whenever the page appears.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefundPolicyPage : ContentPage
    {
        public RefundPolicyPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Takes the first merged dictionary that has nested dictionaries, then its first
            // nested one; a null reference exception is thrown if none exists.
            var res = Xamarin.Forms.Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.MergedDictionaries.FirstOrDefault() != null).MergedDictionaries.FirstOrDefault();
            lblContent.Text = (string)res["RefundPolicy"];
        }
    }
}

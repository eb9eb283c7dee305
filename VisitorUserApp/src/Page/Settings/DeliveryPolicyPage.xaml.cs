/*
 * Shows delivery policy text, read from the app's nested resource dictionaries each time the page
 * appears.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryPolicyPage : ContentPage
    {
        public DeliveryPolicyPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Takes the first nested dictionary of the first top-level merged dictionary that has
            // any; at least one such dictionary must exist.
            var dict = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.MergedDictionaries.FirstOrDefault() != null).MergedDictionaries.FirstOrDefault();

            lblContent.Text = (string)dict["DeliveryPolicy"];
        }

    }
}

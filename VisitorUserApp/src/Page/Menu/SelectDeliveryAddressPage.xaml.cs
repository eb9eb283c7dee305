/*
 * Code-behind for a Xamarin.Forms page whose XAML markup is compiled at build time.
 */
using VisitorUserApp.ViewModel.Menu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectDeliveryAddressPage : ContentPage
    {
        public SelectDeliveryAddressPage()
        {
            // Builds the XAML-declared controls, so any code using them must come after this call.
            InitializeComponent();
        }
    }
}

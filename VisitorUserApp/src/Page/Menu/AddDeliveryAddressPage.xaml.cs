/*
 * Code-behind for a content page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI;

namespace VisitorUserApp.Page.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddDeliveryAddressPage : ContentPage
    {
        public AddDeliveryAddressPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this call.
            InitializeComponent();
        }
    }
}

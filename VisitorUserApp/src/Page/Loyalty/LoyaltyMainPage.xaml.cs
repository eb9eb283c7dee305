/*
 * Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Loyalty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyaltyMainPage : ContentPage
    {
        public LoyaltyMainPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose layout comes from build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.NearbyPromo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NearbyPromoListPage : ContentPage
    {
        public NearbyPromoListPage()
        {
            // Builds the controls declared in XAML, which must exist before any use.
            InitializeComponent();
        }
    }
}

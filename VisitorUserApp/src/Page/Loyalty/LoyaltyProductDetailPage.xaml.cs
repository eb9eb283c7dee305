/*
 * Loads the page's XAML and exposes its location stack layout through a public field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Loyalty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyaltyProductDetailPage : ContentPage
    {
        public StackLayout _locationLayout;


        public LoyaltyProductDetailPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns the named XAML elements.
            _locationLayout = locationLayout;
        }

    }
}

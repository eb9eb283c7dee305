/*
 * Code-behind for a XAML page that loads its markup, then exposes two named layout elements
 * through public fields.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Loyalty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyatlyTierInfoPage : ContentPage
    {
        public FlexLayout _tierFlex;
        public ContentView _barLayout;

        public LoyatlyTierInfoPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since the XAML-named elements are unset until the
            // markup loads.
            _tierFlex = tierFlex;
            _barLayout = barLayout;
        }
    }
}

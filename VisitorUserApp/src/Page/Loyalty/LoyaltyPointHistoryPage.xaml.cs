/*
 * Code-behind for a Xamarin.Forms content page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Loyalty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyaltyPointHistoryPage : ContentPage
    {
        public LoyaltyPointHistoryPage()
        {
            // Builds the controls declared in the page's XAML before the page is used.
            InitializeComponent();
        }
    }
}

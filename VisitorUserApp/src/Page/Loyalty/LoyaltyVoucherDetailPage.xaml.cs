/*
 * Compiled XAML page code-behind that builds its controls, then exposes the location layout
 * through a public field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VisitorUserApp.ViewModel.Loyalty;

namespace VisitorUserApp.Page.Loyalty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoyaltyVoucherDetailPage : ContentPage
    {
        public StackLayout _locationLayout;

        public LoyaltyVoucherDetailPage()
        {
            InitializeComponent();

            // Runs after InitializeComponent, which assigns the XAML-named element; before that
            // call it is still null.
            _locationLayout = locationLayout;
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose XAML-compiled layout is loaded when it is
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.NearbyPromo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]  
    public partial class PromoBranchProductDetailPage : ContentPage
    {
        public PromoBranchProductDetailPage()
        {
            // Builds the controls declared in the paired XAML, so they exist before anything uses
            // them.
            InitializeComponent();
        }
    }
}

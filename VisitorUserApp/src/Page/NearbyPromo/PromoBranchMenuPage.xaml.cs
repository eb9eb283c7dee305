/*
 * Code-behind for a Xamarin.Forms page whose content is defined entirely in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.NearbyPromo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromoBranchMenuPage : ContentPage
    {
        public PromoBranchMenuPage()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}

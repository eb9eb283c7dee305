/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VIPBenefitsPage : ContentPage
    {
        public VIPBenefitsPage()
        {
            // Loads the XAML-defined content; omitting it leaves the page empty.
            InitializeComponent();
        }
    }
}

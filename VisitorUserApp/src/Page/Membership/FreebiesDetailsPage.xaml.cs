/*
 * Code-behind for a Xamarin.Forms page whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FreebiesDetailsPage : ContentPage
    {
        public FreebiesDetailsPage()
        {
            // Builds the controls declared in the page's XAML markup.
            InitializeComponent();
        }
    }
}

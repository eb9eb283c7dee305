/*
 * Code-behind for a Xamarin.Forms page whose layout comes from its paired XAML, compiled at build
 * time.
 */
using VisitorUserApp.PageModel;
using VisitorUserApp.PageModel.Membership;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FreebiesListPage : ContentPage
    {
        public FreebiesListPage()
        {
            // Builds the XAML-defined controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}

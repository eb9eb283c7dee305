/*
 * Code-behind for a XAML-compiled Xamarin.Forms page that loads its markup and hides the
 * navigation bar.
 */
using FreshMvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Host
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HostMainPage : ContentPage
    {
        public HostMainPage()
        {
            InitializeComponent();
            // Takes effect only when this page is shown inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}

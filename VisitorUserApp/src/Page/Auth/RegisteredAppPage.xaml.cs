/*
 * Code-behind for a compiled XAML page; its constructor only loads the page's markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisteredAppPage : ContentPage
    {
        public RegisteredAppPage()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}

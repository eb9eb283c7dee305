/*
 * Code-behind for a resource dictionary compiled from XAML at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace VisitorUserApp.Resources.Theme
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MIRALIOMartTheme : ResourceDictionary
    {
        public MIRALIOMartTheme()
        {
            // Without this call, the resources declared in the XAML never load.
            InitializeComponent();
        }
    }
}

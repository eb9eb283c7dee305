/*
 * A resource dictionary whose entries come from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Resources.Theme
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PassbotTheme : ResourceDictionary
    {
        public PassbotTheme()
        {
           // Without this call, the dictionary holds none of the XAML-defined resources.
           InitializeComponent();
        }
    }
}

/*
 * Resource dictionary that fills itself from its paired XAML markup when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Resources.Theme
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BakeryTheme : ResourceDictionary
    {
        public BakeryTheme()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a XAML resource dictionary, compiled at build time instead of parsed at runtime.
 */
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Resources.Theme
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TordaRenTheme : global::Xamarin.Forms.ResourceDictionary
    {
        public TordaRenTheme()
        {
            // Fills the dictionary from its XAML; without this call it stays empty.
            InitializeComponent();
        }
    }
}

/*
 * Resource dictionary whose entries come from its paired XAML markup on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Resources.Theme
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuildingTheme : ResourceDictionary
    {
        public BuildingTheme()
        {
            // Loads the resources declared in the XAML into this dictionary.
            InitializeComponent();
        }
    }
}

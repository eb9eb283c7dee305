/*
 * A resource dictionary whose XAML is compiled ahead of time and loaded when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Resources.Theme
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VELBETRATheme : ResourceDictionary
    {
        public VELBETRATheme()
        {
            // Loads the XAML-defined resources into this dictionary; without it the dictionary
            // stays empty.
            InitializeComponent();
        }
    }
}

/*
 * A resource dictionary whose entries come from its compiled companion XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Resources.Theme
{
    [XamlCompilation(XamlCompilationOptions.Compile)] 
    public partial class DalnolinRiZiTheme : ResourceDictionary
    {
        public DalnolinRiZiTheme()
        {
            // Loads the XAML-defined resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}

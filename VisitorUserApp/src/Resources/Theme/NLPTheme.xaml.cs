/*
 * Defines a XAML-compiled resource dictionary whose entries come from its paired markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Resources.Theme
{
    [XamlCompilation(XamlCompilationOptions.Compile)] 
    public partial class NLPTheme : ResourceDictionary
    {
        public NLPTheme()
        {
            // Loads the compiled XAML entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}

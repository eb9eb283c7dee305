/*
 * A compiled XAML resource dictionary that loads its theme resources from the paired markup when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Resources.Theme
{
    [ XamlCompilation ( XamlCompilationOptions.Compile ) ]
    public partial class MinebexZalvovoTheme : ResourceDictionary
    {
        public MinebexZalvovoTheme ( )
        {
            // Fills this dictionary from the XAML; until it runs, the dictionary holds no
            // resources.
            InitializeComponent ( );
        }
    }
}

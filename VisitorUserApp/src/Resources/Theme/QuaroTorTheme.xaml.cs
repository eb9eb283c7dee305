/*
 * Code-behind for a XAML-defined theme, compiled at build time; constructing it loads its markup
 * through InitializeComponent.
 */
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Resources.Theme
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuaroTorTheme
    {
        public QuaroTorTheme()
        {
            InitializeComponent();
        }
    }
}

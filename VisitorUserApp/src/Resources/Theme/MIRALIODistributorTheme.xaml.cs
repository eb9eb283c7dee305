/*
 * Code-behind whose constructor loads this class's XAML, compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Resources.Theme {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MIRALIODistributorTheme {
        public MIRALIODistributorTheme() {
            // Builds everything declared in the XAML; without it the instance stays empty.
            InitializeComponent();
        }
    }
}

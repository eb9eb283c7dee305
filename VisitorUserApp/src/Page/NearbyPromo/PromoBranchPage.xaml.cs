/*
 * Defines a Xamarin.Forms content page whose layout is declared in XAML compiled ahead of time.
 */
namespace VisitorUserApp.Page.NearbyPromo {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class PromoBranchPage : Xamarin.Forms.ContentPage {
        
        public PromoBranchPage() {
            // Builds the XAML-declared controls; named elements stay null until this call returns.
            this.InitializeComponent();
        }
    }
}

/*
 * Code-behind for a XAML-compiled resource dictionary, whose constructor loads its XAML-declared
 * resources.
 */
namespace VisitorUserApp.Resources.Doc
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class document : Xamarin.Forms.ResourceDictionary
    {
        public document()
        {
            // Without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}

namespace VisitorUserApp.Resources.Theme {
    using System.CodeDom.Compiler;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ObraRaTheme : global::Xamarin.Forms.ResourceDictionary {
        
        public ObraRaTheme() {
            // Loads the keys declared in ObraRaTheme.xaml; without this call the dictionary stays
            // empty.
            this.InitializeComponent();
        }
    }
}

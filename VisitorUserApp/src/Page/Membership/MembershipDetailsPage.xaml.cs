/*
 * Content page whose layout is defined in XAML and compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Membership{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipDetailsPage : Xamarin.Forms.ContentPage{
        public MembershipDetailsPage(){
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}

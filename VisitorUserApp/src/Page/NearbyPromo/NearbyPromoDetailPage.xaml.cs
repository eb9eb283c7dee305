/*
 * Builds the promo detail page from its compiled XAML, then exposes two named elements through
 * public fields.
 */
namespace VisitorUserApp.Page.NearbyPromo {
    using Xamarin.Forms;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class NearbyPromoDetailPage : global::Xamarin.Forms.ContentPage {
        
        public global::Xamarin.Forms.FlexLayout _contactLayout;
        
        public global::Xamarin.Forms.ContentView _cvShare;
        
        public NearbyPromoDetailPage() {
            // Must run first because it creates the named elements; copying them earlier would
            // store null.
            this.InitializeComponent();
            this._cvShare = this.cvShare;
            this._contactLayout = this.ContactLayout;
        }
    }
}

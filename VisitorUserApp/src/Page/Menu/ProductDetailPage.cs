/*
 * Product detail page whose constructor loads its compiled XAML, then exposes three named elements
 * through public fields for code outside the page.
 */
using Newtonsoft.Json;
using VisitorUserApp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Menu{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailPage : ContentPage
    {
        public Grid _priceRatingLayout;
        
        public FlexLayout _contactLayout;
        
        public Button _btnAction;
        public ProductDetailPage()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which assigns the named elements.
            _priceRatingLayout = priceRatingLayout;
            _contactLayout = ContactLayout;
            _btnAction = btnAction;
        }
    }
}

/*
 * A compiled-XAML page whose constructor copies three named XAML elements into public fields so
 * code outside the page can reach them.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProductPage : ContentPage
    {
        public Button _btnAction;
        public Grid _priceRatingLayout;
        public FlexLayout _contactLayout;
        public EditProductPage()
        {
            // Must run before the assignments below, because the named XAML elements are only
            // created here; earlier, the fields would store null.
            InitializeComponent();
            _priceRatingLayout = priceRatingLayout;
            _contactLayout = ContactLayout;
            _btnAction = btnAction;
        }
    }
}

/*
 * Builds a compiled XAML cart page and exposes its product list through a public field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShoppingCartPage : ContentPage
    {
        public CollectionView _ProductCollectionView;
        
        public ShoppingCartPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns the XAML-named ProductCollectionView.
            _ProductCollectionView = ProductCollectionView;

        }
    }
}

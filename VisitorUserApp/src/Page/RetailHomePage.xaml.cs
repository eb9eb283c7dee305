/*
 * Loads the page's compiled XAML layout and exposes its notice list view through a public field.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RetailHomePage : ContentPage
    {
        public CollectionView _noticeCollection;
        public RetailHomePage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which assigns NoticeCollection from the XAML.
            _noticeCollection = NoticeCollection;
         }
    }
}

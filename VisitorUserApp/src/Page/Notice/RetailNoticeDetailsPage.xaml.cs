using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Notice
{
    /// <summary>
    /// A page that displays a retail notice with an image gallery, its text,
    /// and buttons for going back, sharing, showing the product and signing up.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RetailNoticeDetailsPage : ContentPage
    {
        /// <summary>
        /// Public so code outside the page can reach the share button and contact row.
        /// </summary>
        public ContentView _cvShare;
        public FlexLayout _contactLayout;

        /// <summary>
        /// Initializes  class and assigns references to specific elements in the layout for later use.
        /// </summary>
        public RetailNoticeDetailsPage()
        {
            // InitializeComponent must run first: it creates the named XAML elements, so cvShare
            // and ContactLayout are null before it.
            InitializeComponent();
            _cvShare = cvShare;
            _contactLayout = ContactLayout;
        }
    }
}

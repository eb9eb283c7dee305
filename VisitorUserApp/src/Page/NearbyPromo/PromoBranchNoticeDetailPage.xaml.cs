/*
 * Code-behind for a compiled XAML page that exposes two of its named layout elements through
 * public fields.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.NearbyPromo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromoBranchNoticeDetailPage 
    {
        public PromoBranchNoticeDetailPage()
        {
            InitializeComponent();
            // These copies must follow InitializeComponent, because named XAML elements stay null
            // until it runs.
            _cvShare = cvShare;
            _contactLayout = ContactLayout;
        }

        public ContentView _cvShare;
        public FlexLayout _contactLayout;
    }
}

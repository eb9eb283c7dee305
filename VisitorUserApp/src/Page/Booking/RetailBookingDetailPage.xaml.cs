/*
 * Code-behind for a XAML page that exposes its named service layout through a public field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Booking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RetailBookingDetailPage : ContentPage
    {
        public StackLayout _serviceLayout;
        public RetailBookingDetailPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns the XAML-named serviceLayout; copying
            // it earlier would store null.
            _serviceLayout=serviceLayout;
        }
    }
}

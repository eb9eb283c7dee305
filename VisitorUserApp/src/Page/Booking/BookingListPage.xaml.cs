/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using VisitorUserApp.ViewModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Booking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingListPage : ContentPage
    {
        public BookingListPage()
        {
            // Builds the layout declared in XAML, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Booking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RetailBookingPage : ContentPage
    {
        public RetailBookingPage()
        {
            // Creates the controls declared in the page's XAML, so they exist after construction.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Event
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventBookingPage : ContentPage
    {
        public EventBookingPage()
        {
            // Builds the XAML-declared controls, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}

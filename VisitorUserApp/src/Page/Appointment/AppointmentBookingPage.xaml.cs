/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentBookingPage : ContentPage
    {
        public AppointmentBookingPage()
        {
            // Builds the XAML-declared controls, so use them only after this call.
            InitializeComponent();
        }
    }
}

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentConfirmationPage : ContentPage
    {
        // Public so the page model can scroll to the top and fill the ordered product rows.
        public ScrollView _sv;
        public StackLayout _serviceLayout;

        public AppointmentConfirmationPage()
        {
            InitializeComponent();
            _sv = sv;
            _serviceLayout = serviceLayout;
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectAppointmentDatePage : ContentPage
    {
        public SelectAppointmentDatePage()
        {
            // Creates the controls declared in XAML; they cannot be used before this runs.
            InitializeComponent();
        }
    }
}

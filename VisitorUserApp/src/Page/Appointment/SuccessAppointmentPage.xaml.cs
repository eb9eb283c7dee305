/*
 * Xamarin.Forms page with no code-behind logic; its content comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Appointment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessAppointmentPage : ContentPage
    {
        public SuccessAppointmentPage() 
        {
            // Builds the controls declared in the XAML; without this call the page stays empty.
            InitializeComponent();
        }
    }
}

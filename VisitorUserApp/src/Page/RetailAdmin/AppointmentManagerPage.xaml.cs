using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.RetailAdmin
{
    /// <summary>
    /// Page for Appointment Manager in Retail Admin pages
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppointmentManagerPage : ContentPage
    {
        /// <summary>
        /// Initializes the component.
        /// </summary>
        public AppointmentManagerPage()
        {
            // Must run before any use of tabView, which stays null until the XAML loads.
            InitializeComponent();
        }
    }
}

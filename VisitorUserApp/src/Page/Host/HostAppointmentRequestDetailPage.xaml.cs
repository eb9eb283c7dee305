/*
 * Builds the page from its XAML, hides the navigation bar, and exposes the radio group through a
 * public field.
 */
using Plugin.InputKit.Shared.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Host
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HostAppointmentRequestDetailPage : ContentPage
    {
        public RadioButtonGroupView _radioGroup;

        public HostAppointmentRequestDetailPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, since only that call creates the XAML-named
            // radioGroup copied here.
            _radioGroup = radioGroup;
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}

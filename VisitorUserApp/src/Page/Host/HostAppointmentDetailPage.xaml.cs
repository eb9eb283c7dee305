/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using FreshMvvm;
using Plugin.InputKit.Shared.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Host
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HostAppointmentDetailPage : ContentPage
    {
        public HostAppointmentDetailPage()
        {
            // Must run first, because it creates the controls defined in the XAML.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose layout is defined entirely in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuccessFreebiesBookingPage : ContentPage
    {
        public SuccessFreebiesBookingPage()
        {
            // Builds the XAML-declared controls, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}

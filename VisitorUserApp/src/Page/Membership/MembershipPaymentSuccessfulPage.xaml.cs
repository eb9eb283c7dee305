/*
 * Code-behind for a Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Membership
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembershipPaymentSuccessfulPage : ContentPage
    {
        public MembershipPaymentSuccessfulPage()
        {
            // Builds the controls declared in this page's XAML markup.
            InitializeComponent();
        }
    }
}

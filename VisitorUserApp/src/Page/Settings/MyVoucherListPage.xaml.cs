/*
 * Code-behind for a page whose layout comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyVoucherListPage : ContentPage
    {
        public MyVoucherListPage()
        {
            // Builds the XAML-declared controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a Xamarin.Forms page whose layout comes from build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Notice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoticeDetailsPage : ContentPage
    {
        public NoticeDetailsPage()
        {
            // Builds the XAML-declared controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a compiled-XAML page whose constructor only builds the UI declared in markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Notification
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : ContentPage
    {
        public NotificationPage()
        {
            // Any x:Name fields stay null until this runs.
            InitializeComponent();
        }
    }
}

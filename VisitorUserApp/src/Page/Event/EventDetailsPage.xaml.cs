/*
 * Content page with compiled XAML whose constructor builds the markup, then exposes two named
 * stack layouts through public fields for outside code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Event
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventDetailsPage : ContentPage
    {
        public StackLayout _dateTimeLayout;
        public StackLayout _organiserLayout;

        public EventDetailsPage()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which assigns the XAML-named elements; copied
            // earlier, both fields would stay null.
            _dateTimeLayout = DateTimeLayout;
            _organiserLayout = OrganiserLayout;
        }
    }
}

/*
 * Settings page built from compiled XAML that exposes its member card layout through a public
 * field.
 */
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public StackLayout _membercardContent;

        public SettingsPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns the XAML-named MembercardContent
            // element; before that call it is still null.
            _membercardContent = MembercardContent;

            
        }
    }
}

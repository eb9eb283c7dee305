/*
 * Hosts a page built from compiled XAML and exposes its map control through a public field.
 */
using VisitorUserApp.CustomControl;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.NearbyPromo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NearbyPromoMapviewPage : ContentPage
    {
        public CustomMap _map;

        public NearbyPromoMapviewPage()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which sets myMap; before that call _map would
            // be null.
            _map = myMap;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}

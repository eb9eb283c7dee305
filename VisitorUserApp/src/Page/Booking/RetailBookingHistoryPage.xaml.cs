/*
 * Code-behind for a content page whose layout comes from XAML compiled at build time; it adds no
 * behaviour of its own.
 */
using Com.OneSignal.Abstractions;
using FreshMvvm;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VisitorUserApp.Page.Booking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RetailBookingHistoryPage : ContentPage
    {
        public RetailBookingHistoryPage()
        {
            // Builds the controls declared in the paired XAML, so named elements cannot be used
            // before this call returns.
            InitializeComponent();
        }
    }
    
}

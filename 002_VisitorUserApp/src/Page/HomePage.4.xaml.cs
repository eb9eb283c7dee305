using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VisitorUserApp.Common;
using FFImageLoading.Forms;
using VisitorUserApp.Common.ApiJsonService;
using VisitorUserApp.Pages.Dashboard;
using VisitorUserApp.Common.Settings;
using Plugin.Badge.Abstractions;
using FreshMvvm;
using VisitorUserApp.Pages.NotificationScreen;

namespace VisitorUserApp.Page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
    }
}

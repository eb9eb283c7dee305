using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Plugin.Badge.Abstractions;
using FreshMvvm;

namespace VisitorUserApp.Page
{
    public partial class HomePage : ContentPage
    {
    }
}

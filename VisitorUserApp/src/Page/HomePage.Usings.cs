using FFImageLoading.Forms;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using static Xamarin.Essentials.Permissions;
using Lottie.Forms;
using Plugin.Badge.Abstractions;
using FreshMvvm;

namespace VisitorUserApp.Page
{
    public partial class HomePage : ContentPage
    {

    
    }
}

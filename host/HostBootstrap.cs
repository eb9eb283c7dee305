using FormsHost;
using FreshMvvm;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.PlatformSpecific;
using VisitorUserApp.Abstractions.pelnoRix;
using VisitorUserApp.Droid.Services;
using Xamarin.Forms;

namespace VisitorUserApp.Host
{
    /// <summary>
    /// Registers what the Android head registers: its HttpClientFactory after the shared
    /// registrations, and the platform services that the shared code gets from DependencyService.
    /// </summary>
    public class HostBootstrap : AppBootstrap
    {
        public override void RegisterDependencies()
        {
            base.RegisterDependencies();
            FreshIOC.Container.Register<IHttpClientFactory, HttpClientFactory>();
            DependencyService.Register<IShareService, ShareService>();
            DependencyService.Register<IOrientationService, OrientationService>();
            DependencyService.Register<IBrightnessService, BrightnessService>();
            DependencyService.Register<IiPay88PaymentService, PaymentGatewayService>();
        }
    }
}

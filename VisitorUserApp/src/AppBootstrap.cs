/*
 * Binds each service and data-store interface to its concrete class in the FreshMvvm IoC
 * container, so that later resolving an interface from FreshIOC.Container returns that
 * implementation. The method needs to run before anything resolves these interfaces.
 */
using FreshMvvm;
using VisitorUserApp.Abstractions;
using VisitorUserApp.Abstractions.Application;
using VisitorUserApp.Abstractions.Auth;
using VisitorUserApp.Abstractions.Company;
using VisitorUserApp.Abstractions.Core;
using VisitorUserApp.Abstractions.Data;
using VisitorUserApp.DataStore;
using VisitorUserApp.Services;
using VisitorUserApp.Services.Application;
using VisitorUserApp.Services.Auth;
using VisitorUserApp.Services.Company;
using VisitorUserApp.Services.Core;

namespace VisitorUserApp
{
    public class AppBootstrap
    {
        /// <summary>
        /// Virtual, so a subclass can add or replace registrations. An override that does not call
        /// this base method leaves these interfaces unbound.
        /// </summary>
        public virtual void RegisterDependencies()
        {
            // Registers with no options, so each lifetime follows the container's default.
            FreshIOC.Container.Register<IAppConfig, AppConfig>();
            FreshIOC.Container.Register<IConnectivityCheckService, ConnectivityCheckService>();
            FreshIOC.Container.Register<IUserService, UserService>();
            FreshIOC.Container.Register<INoticeService, NoticeService>();
            FreshIOC.Container.Register<IVisitService, VisitService>();
            FreshIOC.Container.Register<IBookingService, BookingService>();
            FreshIOC.Container.Register<IEventService, EventService>();
            FreshIOC.Container.Register<IPushNotificationService, PushNotificationService>();
            FreshIOC.Container.Register<IApplicationService, ApplicationService>();
            FreshIOC.Container.Register<ICompanyService, CompanyService>();
            FreshIOC.Container.Register<ILoyaltyService, LoyaltyService>();
            FreshIOC.Container.Register<IAnalyticService, AnalyticService>();
            FreshIOC.Container.Register<ILuckyDrawService, LuckyDrawService>();
            FreshIOC.Container.Register<IPaymentService, PaymentService>();
            FreshIOC.Container.Register<IDeliveryService, DeliveryService>();
            FreshIOC.Container.Register<IMembershipService, MembershipService>();

            // datastore
            FreshIOC.Container.Register<ISecurityTokenDataStore, SecurityTokenDataStore>();
            FreshIOC.Container.Register<IApplicationDataStore, ApplicationDataStore>();
        }
    }
}

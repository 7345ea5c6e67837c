/*
 * Registers the Common module's services with a dependency container when Register is called. One
 * performance tracker is built up front and exposed through two interfaces. Every other service is
 * registered through RegisterSingle, mapping an interface or a concrete type to an implementation
 * that the container creates.
 */
using Common.Api.Abstract;
using Common.Api.Concreate;
using Common.Api.Interfaces;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.NavigationStackBuilder;
using Common.Infrastructure.NavigationStackBuilder;
using Common.Infrastructure.PerformanceMonitoring;
using Common.Infrastructure.PushNotifications;
using Common.Managers;
using Common.Managers.Interfaces;
using IPushNotificationHandler = Common.Infrastructure.Interfaces.PushNotifications.IPushNotificationHandler;
using INotificationServiceInitializer = Common.Infrastructure.Interfaces.PushNotifications.INotificationServiceInitializer;


namespace Common
{
    class CommonDependenciesRegistrar : IDependenciesRegistrar
    {
       public void Register(IDependencyContainer container)
       {
           // Built eagerly so that the page tracker registered below is the one owned by this same
           // instance, which keeps both interfaces backed by one tracker.
           var performanceTracker = new PerformanceTracker();
           container.Register<IPerformanceTracker>(performanceTracker);
           container.Register<IPagePerformanceTracker>(performanceTracker.PageTracker);

           // ServerVersionProvider backs both the reader and the initializer interfaces, so code
           // that sets the server version and code that reads it use one implementation type.
           container.RegisterSingle<IServerVersionProvider, ServerVersionProvider>();
           container.RegisterSingle<IServerVersionInitializer, ServerVersionProvider>();
           container.RegisterSingle<IServerVersionCompatibility, ServerVersionCompatibility>();
           container.RegisterSingle<ICommonCompatibilityManager, CommonCompatibilityManager>();

           container.RegisterSingle<ISideMenuNavigationStateStorage, SideMenuNavigationStateStorage>();
           container.RegisterSingle <IPushNotificationHandler, PushNotificationHandler>();
           container.RegisterSingle<INotificationServiceInitializer, NotificationServiceInitializer>();
           container.RegisterSingle<ILoginApiService_06_60, LoginApiService_06_60>();
           container.RegisterSingle<INavigationStackBuilder, DefaultNavigationStackBuilder>();
           // Registered by concrete type only, so consumers must ask for LocationApiService and
           // FeaturesConfigurationApiService themselves.
           container.RegisterSingle<LocationApiService>();
           container.RegisterSingle<FeaturesConfigurationApiService>();
           container.RegisterSingle<IFeaturesConfigurationManager, FeaturesConfigurationManager>();
           container.RegisterSingle<IPermissionsManager, PermissionsManager>();
           container.RegisterSingle<ISyncManager, DefaultSyncManager>();
       }
    }
}

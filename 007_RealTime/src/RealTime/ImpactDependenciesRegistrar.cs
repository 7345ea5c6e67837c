/*
 * Binds the RealTime services, API clients, database services, data services, providers, managers
 * and helpers into the dependency container, in one Register call made from App. Most bindings use
 * RegisterSingle, either mapping an interface to an implementation or registering a concrete type
 * that callers then resolve by that type. The DB processor is the exception: GetDbProcessor runs
 * during registration and its returned object is registered directly.
 */
using Common.DB.Concreate;
using Common.DB.Interfaces;
using Common.Infrastructure.DataServices;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.UI.Interfaces;
using Common.UI.Interfaces.Managers;
using Common.Api.Interfaces;
using RealTime.Api.Concrete;
using RealTime.DB;
using RealTime.DB.Concrete;
using RealTime.Infrastructure.Metrics.DayMetrics;
using RealTime.Managers;
using RealTime.Providers;
using RealTime.Providers.Interfaces;
using RealTime.Services;
using RealTime.Helpers;

namespace RealTime
{
    internal class ImpactDependenciesRegistrar : IDependenciesRegistrar
    {
        #region Methods

        public void Register(IDependencyContainer container)
        {
            //Services
            container.RegisterSingle<IStartupPageInitializer, StartupPageInitializer>();
            // GetDbProcessor is called right away while registering, not when the processor is
            // first resolved.
            container.Register<IDBProcessor>(DBProcessor.GetDbProcessor());

            //Api
            container.RegisterSingle<ILoginApiService, LoginApiService>();
            // A second login service, bound to its own interface, sits alongside the main login
            // service.
            container.RegisterSingle<ILoginApiService_06_60, LoginApiService_06_60>();
            // API services without an interface can be resolved only by their concrete type.
            container.RegisterSingle<MetricApiService>();
            container.RegisterSingle<TaskApiService>();
            container.RegisterSingle<HierarchyApiService>();
            container.RegisterSingle<NotificationSettingsApiService>();

            //DB
            container.RegisterSingle<IUserDBService, RealTime.DB.Concrete.UserDBService>();
            container.RegisterSingle<LocationDBService>();
            container.RegisterSingle<MetricDBService>();
            container.RegisterSingle<StatisticDBService>();
            container.RegisterSingle<TaskDBService>();
            container.RegisterSingle<NodeDBService>();

            //DataServices
            container.RegisterSingle<ISettingsService, SettingsService>();
            container.RegisterSingle<ILoginService, LoginService>();

            // Day metrics storage is exposed through IDayMetricsStorage.
            container.RegisterSingle<IDayMetricsStorage, DayMetricsStorage>();

            //Providers
            container.RegisterSingle<ITabNavigationModelsProvider, TabNavigationModelsProvider>();

            //Managers
            container.RegisterSingle<IAppSettingsManager, AppSettingsManager>();
            container.RegisterSingle<WearableManager>();
            container.RegisterSingle<MetricManager>();
            container.RegisterSingle<TaskManager>();
            container.RegisterSingle<HierarchyManager>();
            // ISyncManager is bound to SyncManager.
            container.RegisterSingle<ISyncManager, SyncManager>();

            // Location requests go to ImpactLocationManager.
            container.RegisterSingle<ILocationManager, ImpactLocationManager>();

            container.RegisterSingle<NotificationSettingsManager>();

            //helpers
            container.RegisterSingle<LogoutHelper>();
        }

        #endregion
    }
}

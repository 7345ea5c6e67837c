/*
 * Maps the UI interfaces to their implementations in the dependency container, and BaseApp invokes
 * it after the base registrations. Services and managers are registered with RegisterSingle. The
 * navigation URL helpers and the relogin and parameter handlers at the end use Register.
 */
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.DB.Concreate;
using Common.DB.Interfaces;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.DataServices;
using Common.UI.Services;
using Common.UI.Interfaces.Managers;
using Common.UI.Managers;
using Common.Infrastructure.PageRestore.Interfaces;
using Common.UI.Infrastructure.PageRestore;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Common.UI.Infrastructure.CrossAppNavigation;
using Common.UI.Infrastructure.CrossAppNavigation.Interfaces;
using Common.UI.Interfaces;
using Common.UI.Providers;

namespace Common.UI
{
    internal class CommonUIDependenciesRegistrar : IDependenciesRegistrar
    {
        public void Register(IDependencyContainer container)
        {
            // Services

            container.RegisterSingle<INavigationService, IPageRestoreService, NavigationService>();
            container.RegisterSingle<IStartupPageInitializer, StartupPageInitializer>();
            container.RegisterSingle<IDialogService, DialogService>();
            container.RegisterSingle<IToastsService, ToastsService>();

            container.RegisterSingle<IMessagingService, MessagingService>();
            container.RegisterSingle<ISettingsDBService, SettingsDBService>();
            container.RegisterSingle<ISettingsService, SettingsService>();
            container.RegisterSingle<ILocationsService, LocationsService>();
            container.RegisterSingle<IAppVersionService, AppVersionService>();
            container.RegisterSingle<IPageStateManager, PageStateManager>();
            // This storage is what BaseApp passes to the restore service when it saves page state.
            container.RegisterSingle<IPagesStateStorage, PagesStateStorage>();
            container.RegisterSingle<IAppLinksProvider, AppLinksProvider>();
            container.RegisterSingle<IReleaseNotesProvider, ReleaseNotesProvider>();
            // CommonTimer is registered by its own concrete type, so consumers resolve the class
            // directly rather than through an interface.
            container.RegisterSingle<CommonTimer>();

            // Managers
            container.RegisterSingle<ILocationManager, LocationManager>();
            container.RegisterSingle<ILoginConfigurationManager, LoginConfigurationManager>();
            container.RegisterSingle<IApplicationsManager, ApplicationsManager>();

            container.Register<INavigationUrlHandler, NavigationUrlHandler>();
            // NavigationUriManager backs both the URI builder and the URI parser interfaces, so
            // building and parsing navigation URIs share one implementation type.
            container.Register<INavigationUriBuilder, NavigationUriManager>();
            container.Register<INavigationUriParser, NavigationUriManager>();
            container.Register<IReloginManager, ReloginManager>();
            container.Register<IReloginErrorHandler, DefaultReloginErrorHandler>();
            container.Register<IParamsHandler, DefaultParamsHandler>();
        }
    }
}

/*
 * Sets up a Xamarin.Forms application: it builds the dependency container, restores persisted
 * settings and times startup. The constructor runs in a fixed order: it sets the scheme version
 * and app type, registers common then platform dependencies, builds the container, runs
 * app-specific setup, resolves the sync and settings services, configures AutoMapper, restores
 * settings, initializes navigators and finally calls the subclass's InitializeServices. Settings
 * are saved as JSON through the settings service on sleep or SaveAppState, and read back during
 * construction.
 */
using AutoMapper;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Common.Api.Abstract;
using Common.DB.Abstract;
using Common.Enums;
using Common.Infrastructure;
using Common.Infrastructure.AppState;
using Common.Infrastructure.Converters;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.PerformanceMonitoring;
using Common.Infrastructure.PerformanceMonitoring.Metrics;
using Common.Managers.Interfaces;
using Common.Services;
using IPushNotificationHandler = Common.Infrastructure.Interfaces.PushNotifications.IPushNotificationHandler;
using INotificationServiceInitializer = Common.Infrastructure.Interfaces.PushNotifications.INotificationServiceInitializer;
using Profile = AutoMapper.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
namespace Common
{
    public abstract class BaseApp : Application
    {

        #region -- Public Attributes --

        public static string LocalDirectory { get; set; }

        public IDependencyContainer Container { get; protected set; }

        #endregion

        #region -- Private members --

        /// <summary>
        /// Created by the static initializer, so it starts before the first instance is built;
        /// OnStart stops it and reports the elapsed time.
        /// </summary>
        private static Stopwatch AppStartStopwatch { get; } = Stopwatch.StartNew();
        #endregion

        #region -- Abstract/Virtual method, property --

        protected abstract Type AppSettingsType { get; }

        protected abstract Type DBSchemeVersionType { get; }

        protected abstract ApplicationType AppType { get; }

        protected abstract BaseAppSettings AppSettingsInstance { get; }

        protected abstract void InitializeServices(IDependencyContainer container);

        #endregion

        #region -- Public Methods --

        /// <summary>
        /// Nothing can be resolved until Container.Build runs. SettingsService must be assigned
        /// before RestoreAppSettings reads from it. SyncManager and SettingsService are get-only,
        /// so only this constructor can set them.
        /// </summary>
        protected BaseApp()
        {

            BaseDBUpgrade.DBSchemeVersionType = DBSchemeVersionType;
            AppSettingsInstance.ApplicationType = AppType;

            //create main container and register common dependency
            Container = new DependencyContainer();
            // Calls the virtual RegisterDependencies, so subclass overrides run before the
            // subclass constructor body.
            InitializeContainer(Container);
            // Comes from Xamarin's DependencyService, not the container; if no platform registrar
            // is found, the null-conditional call skips platform registrations.
            var platformDependencyRegistrar = DependencyService.Resolve<IPlatformDependencyRegistrar>();
            platformDependencyRegistrar?.Register(Container);
            // Every registration must happen before this point; InitializeAppSpecific receives the
            // built container.
            Container.Build();
            InitializeAppSpecific(Container);

            // get service for sync data
            SyncManager = Container.Resolve<ISyncManager>();
            SettingsService = Container.Resolve<ISettingsService>();
            ApiService.ServerUrl = SettingsService.GetSetting(SettingType.ServerUrl);

            InitializeMapper();
            RestoreAppSettings();

            InitializeNavigatorContainer(Container);
            InitializeServices(Container);

            // Only Android updates the analytics user properties at this point.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    AnalyticsService.Instance.UpdateUserProperties();
                    break;
            }
        }

        /// <summary>
        /// Works on a clone because the current culture can be read-only. Setting
        /// DefaultThreadCurrentCulture as well makes threads created later use the same time
        /// format.
        /// </summary>
        public void InitializeCulture(bool is24HoursTimeFormat)
        {
            var currentCulture = (CultureInfo) CultureInfo.CurrentCulture.Clone();
            ConfigCulture(currentCulture, is24HoursTimeFormat);
            CultureInfo.CurrentCulture = currentCulture;
            CultureInfo.DefaultThreadCurrentCulture = currentCulture;
        }

        public virtual void SaveAppState()
        {
            StoreAppSettings();
        }

        #endregion

        #region -- Override methods --

        /// <summary>
        /// Reports the milliseconds from type initialization to start as an AppStartMetric.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            AppStartStopwatch.Stop();
            Container.Resolve<IPerformanceTracker>().Track<AppStartMetric>(
                AppStartStopwatch.ElapsedMilliseconds
            );
        }

        /// <summary>
        /// Settings are saved before the base sleep handling runs.
        /// </summary>
        protected override void OnSleep()
        {
            StoreAppSettings();
            base.OnSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Only a NavigationPage root whose current page implements ILifecyclePage is notified;
            // any other root page gets no resume call.
            if (MainPage is NavigationPage navPage && navPage.CurrentPage is ILifecyclePage lifecyclePage)
                lifecyclePage.OnAppResume();
        }

        #endregion

        #region -- Protected methods

        protected ISyncManager SyncManager { get; }

        protected ISettingsService SettingsService { get; }
        
        protected void StoreAppSettings()
        {
            string appSettings = JsonConvert.SerializeObject(AppSettingsInstance);
            SettingsService.SetSetting(SettingType.AppSettings, appSettings);
        }

        /// <summary>
        /// Blank stored JSON keeps the current settings instance, while session IDs and permissions
        /// are still processed. The features update is started on a worker thread and not awaited.
        /// </summary>
        protected void RestoreAppSettings()
        {
            string appSettings = SettingsService.GetSetting(SettingType.AppSettings);

            if (!string.IsNullOrWhiteSpace(appSettings))
            {
                // The converter handles colour values during the round trip. The cast throws if
                // AppSettingsType does not derive from BaseAppSettings.
                BaseAppSettings.Instance = (BaseAppSettings) JsonConvert.DeserializeObject(
                    appSettings,
                    AppSettingsType,
                    new ColorJsonCreationConverter()
                );

                if (AppSettingsInstance.IsCurrentUserLoggedIn)
                {
                    AnalyticsService.SetUser();

                    string siteName = SettingsService.GetSetting(SettingType.SiteName);
                    
                    // The Abbi ID joins user and site with '#': user 42 on site "north" gives
                    // "42#north". A null CurrentUser gives "#north".
                    if (!string.IsNullOrWhiteSpace(siteName))
                    {
                        var userId = ((BaseApp) Current).Container.Resolve<ILoginService>().CurrentUser?.UserId;
                        string abbiUserId = $"{userId}#{siteName}";
                        DependencyService.Get<IAbbiService>().Start(abbiUserId);
                    }
                }
            }

            ApiService.SessionId = SettingsService.GetSetting(SettingType.SessionId);
            ApiService.SessionIdUTF = SettingsService.GetSetting(SettingType.SessionIdUTF);

            // The "?.Any() == true" test skips both a null list and an empty one.
            if (AppSettingsInstance.AllAvailablePermissions?.Any() == true)
            {
                Container?.Resolve<IPermissionsManager>().Initialize(AppSettingsInstance.AllAvailablePermissions);
            }

            if (AppSettingsInstance.IsCurrentUserLoggedIn)
            {
                Task.Run(
                    () => Container?.Resolve<IFeaturesConfigurationManager>().UpdateFeaturesIfNeededAsync(false)
                );
            }
        }

        protected virtual void InitializeAppSpecific(IDependencyContainer container)
        {
        }

        /// <summary>
        /// Throws on null. An override should call this base method, or the navigators and common
        /// dependencies will not be registered.
        /// </summary>
        protected virtual void RegisterDependencies(IDependencyContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            RegisterNavigatorContainer(container);
            new CommonDependenciesRegistrar().Register(container);
        }

        protected virtual void ConfigCulture(CultureInfo culture, bool is24HoursTimeFormat)
        {
            if (culture == null)
            {
                throw new ArgumentNullException(nameof(culture));
            }

            culture.DateTimeFormat.ApplyTimeFormat(is24HoursTimeFormat);
        }

        #endregion


        #region -- Private methods --

        /// <summary>
        /// Reset clears any earlier static configuration so that Initialize can run again. Every
        /// Profile subclass outside AutoMapper's own assembly is added. Mappings are compiled up
        /// front, and the final assertion throws if any mapping is invalid.
        /// </summary>
        private static void InitializeMapper()
        {
            Mapper.Reset();
            Mapper.Initialize(config =>
                typeof(Profile).GetAllDerivedTypes()
                    .Where(t => t.Assembly != typeof(Profile).Assembly)
                    .ForEach(config.AddProfile));
            Mapper.Configuration.CompileMappings();
            Mapper.AssertConfigurationIsValid();
        }

        /// <summary>
        /// Each attributed navigator is registered as a singleton in the container. It is also
        /// mapped from its attribute type inside a NavigatorContainer, which is then registered as
        /// INavigatorContainer.
        /// </summary>
        private static void RegisterNavigatorContainer(IDependencyContainer container)
        {
            var instance = new NavigatorContainer();

            var attributedNavigators =
                AttributedNavigatorsProvider.GetAttributedNavigatorRegistrations();

            foreach (var nav in attributedNavigators)
            {
                container.RegisterSingle(nav.navigatorType);
                instance.Register(nav.NavigatorAttributeType, nav.navigatorType);
            }

            container.Register<INavigatorContainer>(instance);
        }

        /// <summary>
        /// Runs after Build, because the navigator container needs the finished container.
        /// </summary>
        private static void InitializeNavigatorContainer(IDependencyContainer container)
        {
            var navigatorContainer = container.Resolve<INavigatorContainer>();
            navigatorContainer.Initialize(container);
        }

        /// <summary>
        /// The constructor passes the object already stored in Container, so the registration
        /// target and the stored container are the same object.
        /// </summary>
        private void InitializeContainer(IDependencyContainer container)
        {
            RegisterDependencies(Container);
            Container = container;
        }

        #endregion
    }
}

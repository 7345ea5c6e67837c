/*
 * Wires the RealTime app into its shared base application by naming its settings, DB scheme
 * version and application type, and by overriding the base lifecycle hooks. Each hook calls the
 * base implementation first and then adds RealTime work: extra dependency registrations, push
 * notification handling setup, the minimal server version and a list separator color. On sleep and
 * resume it records analytics events, and on resume it also starts a background refresh of feature
 * configuration.
 */
using System;
using Common.Analytics;
using Common.Api.Interfaces;
using Common.DB.Concreate;
using Common.DB.Interfaces;
using Common.Enums;
using Common.Infrastructure;
using Common.Infrastructure.AppState;
using Common.Infrastructure.DataServices;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.PushNotifications;
using Common.Managers.Interfaces;
using Common.Resources;
using Common.Services;
using Common.UI;
using Common.UI.Interfaces;
using Common.UI.Interfaces.Managers;
using RealTime.Analytics;
using RealTime.Api.Concrete;
using RealTime.DB;
using RealTime.DB.Concrete;
using RealTime.Enums;
using RealTime.Helpers;
using RealTime.Infrastructure.Metrics.DayMetrics;
using RealTime.Infrastructure.PushNotifications;
using RealTime.Managers;
using RealTime.Providers;
using Xamarin.Forms;
using Version = Core.Models.Version;

namespace RealTime
{
    public class App : BaseApp
    {
        #region Properties

        protected override Type AppSettingsType => typeof(AppSettings);

        protected override Type DBSchemeVersionType => typeof(DBSchemeVersion);

        protected override ApplicationType AppType => ApplicationType.RealTime;

        protected override BaseAppSettings AppSettingsInstance => AppSettings.Instance;

        #endregion

        #region Methods

        protected override void RegisterDependencies(IDependencyContainer container)
        {
            base.RegisterDependencies(container);
            // The base call runs first, so RealTime registrations are added after the shared ones;
            // with a null container only the base step runs.
            if (container != null)
            {
                new ImpactDependenciesRegistrar().Register(container);
                // View model to page bindings come from the RealTime provider.
                container.RegisterPageViewModelBindings(new ViewModelPageBindingsProvider());
            }
        }

        protected override void InitializeServices(IDependencyContainer container)
        {
            base.InitializeServices(container);
            if (container != null)
            {
                // Requires the push handler to be resolvable, which depends on registrations made
                // in RegisterDependencies having already run.
                container.Resolve<IPushNotificationHandler>().Initialize(new ImpactPushNotificationHandlingInfoRegistrations());
            }
        }

        protected override void InitializeAppSpecific(IDependencyContainer container)
        {
            base.InitializeAppSpecific(container);
            if (container != null)
            {
                // Parses the literal into a Version and stores it as the lowest server version
                // this app accepts.
                container.Resolve<IServerVersionCompatibility>().MinimalCompatibleVersion = Version.Parse("08.00.00.00");
                // Overrides a shared color resource for list separators in this app only.
                AppResources.Colors.ListViewSeparatorBackground = Color.FromRgb(17, 89, 148);                
            }
        }

        protected override void OnSleep()
        {
            base.OnSleep();

            AnalyticsService.Instance.TrackEvent(new AppSleepEvent());
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Fire and forget: the feature update runs on a thread pool task, is not awaited, and
            // is skipped when Container is null, so resume does not wait for it.
            System.Threading.Tasks.Task.Run(
                () => Container?.Resolve<IFeaturesConfigurationManager>().UpdateFeaturesIfNeededAsync(false));
            AnalyticsService.Instance.TrackEvent(new AppResumeEvent());
        }

        private void OnMainPageAppeared(object sender, System.EventArgs e)
        {
            // Unsubscribes itself, so one subscription triggers this handler only once.
            MainPage.Appearing -= OnMainPageAppeared;
        }

        #endregion
    }
}

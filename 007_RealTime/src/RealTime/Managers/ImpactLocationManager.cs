/*
 * Extends the shared location-selection flow with two steps that run after a location is picked.
 * First it passes the device's notification on/off setting to the notification settings manager.
 * Then it records whether any location hierarchies exist. It also changes where the app goes once
 * selection ends: when the stack is deep it pops back instead of opening the start page. All other
 * dependencies go only to the base class.
 */
using Common.Api.Interfaces;
using Common.DB.Concreate;
using Common.DB.Interfaces;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Services.Interfaces;
using Common.UI.Interfaces;
using Common.UI.Managers;
using RealTime.Api.Concrete;
using System.Linq;
using System.Threading.Tasks;
using Common.Helpers;
using Common.Infrastructure.AppState;
using Common.Managers.Interfaces;
using Xamarin.Forms;
using IPushNotificationHandler = Common.Infrastructure.Interfaces.PushNotifications.IPushNotificationHandler;

namespace RealTime.Managers
{
	public class ImpactLocationManager : LocationManager
	{
		#region Properties

		protected NotificationSettingsManager NotificationSettingsManager { get; }
		protected HierarchyApiService HierarchyApiService { get; }

        #endregion

        #region Constructors

        public ImpactLocationManager(
			INavigationService navigationService,
			IDialogService dialogService,
			IUserDBService userDbService,
			ILoginApiService loginApiService,
			ILoginService loginService,
			LocationDBService locationDbService,
			ISettingsService settingsService,
			IAppSettingsManager appSettingsManager,
			ILocationsService locationsService,
			IAppLinksProvider appLinksProvider,
			IServerVersionCompatibility serverVersionCompatibility,
			IAppVersionService appVersionService,
			NotificationSettingsManager notificationSettingsManager,
			IPushNotificationHandler pushNotificationHandler,
			HierarchyApiService hierarchyApiService,
			IServerVersionInitializer serverVersionInitializer,
			ICommonCompatibilityManager commonCompatibilityManager,
			ILoginApiService_06_60 loginApiService_06_60,
			IMessagingService messagingService,
			IFeaturesConfigurationManager featuresConfigurationManager,
			IPermissionsManager permissionsManager,
			IReleaseNotesProvider releaseNotesProvider)
			: base(
				navigationService,
				dialogService,
				userDbService,
				loginApiService,
				loginService,
				locationDbService,
				settingsService,
				appSettingsManager,
				locationsService,
				appLinksProvider,
				serverVersionInitializer,
				appVersionService,
				serverVersionCompatibility,
				commonCompatibilityManager,
				releaseNotesProvider,
				messagingService,
				featuresConfigurationManager,
				permissionsManager,
				loginApiService_06_60,
				pushNotificationHandler)
        {
			NotificationSettingsManager = notificationSettingsManager;
			HierarchyApiService = hierarchyApiService;
		}

        #endregion

        #region Methods

        /// <summary>
        /// Awaits the base flow before its own steps, so they run only after it has finished.
        /// </summary>
        protected override async Task OnLocationSelectedAsync()
        {
	        await base.OnLocationSelectedAsync().ConfigureAwait(false);

			var notificationSettings = DependencyService.Get<INotificationService>().GetSettings();
			// A null IsEnabled from the platform setting is sent as false.
			await NotificationSettingsManager
				.UpdateNotificationPreferencesAsync(notificationSettings.IsEnabled.GetValueOrDefault())
				.ConfigureAwait(false);

			var response = await HierarchyApiService.GetAvailableHierarchies().ConfigureAwait(false);
			if (response.Success)
			{
				// Set only on a successful response. A null ContentMap or Data makes the lifted
				// comparison false, as does an empty list, so the flag is true only when there is
				// at least one hierarchy; on failure the earlier value is kept.
				AppSettings.Instance.IsHierarchiesAvailable = response.ContentMap?.Data?.Count() > 0;
			}
		}

        protected override async Task NavigateToStartPageAsync()
        {
	        // With more than two pages on the stack, the current page is popped without animation;
	        // otherwise the base start-page navigation runs.
	        if (NavigationService.NavigationStackCount > 2)
	        {
                await NavigationService.PopAsync(false).ConfigureAwait(false);
            }
	        else
	        {
		        await base.NavigateToStartPageAsync().ConfigureAwait(false);
	        }
        }

		#endregion
	}
}

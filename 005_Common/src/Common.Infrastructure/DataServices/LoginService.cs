/*
 * Signs a user in or out against the server and records the outcome on the device. Password login
 * and SSO login both apply the server's response before they check whether it succeeded: server
 * settings, the permission list and the server version are applied first. Only a successful login
 * that also meets the minimal server version counts as logged in. For password login, the user,
 * its locations and the session id are then written through SaveLoggedInUserData. Logout clears
 * local state first, then tells the server, and last clears the stored session keys, the same keys
 * login clears before it starts.
 */
namespace Common.Infrastructure.DataServices
{
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using Autofac;
	using Common.Api;
	using Common.Api.Abstract;
	using Common.Api.Interfaces;
	using Common.Api.Models.Login;
	using Common.DB.Concreate;
	using Common.DB.Interfaces;
	using Common.DB.Models;
	using Common.Enums;
	using Common.Helpers;
	using Common.Infrastructure.AppState;
	using Common.Infrastructure.DataServices.Interfaces;
	using Common.Infrastructure.Extensions;
	using Common.Infrastructure.Interfaces;
	using Common.Infrastructure.Services.Interfaces;
	using Common.Managers.Interfaces;
	using Common.Models;
	using Xamarin.Forms;
	
	public class LoginService : ILoginService 
	{
		#region Variables
		/// <summary>
		/// Used only by LogoutAsync, to forget which side-menu detail page was selected.
		/// </summary>
		private readonly ISideMenuNavigationStateStorage _sideMenuNavigationStateStorage;
		#endregion
		
		#region Properties
		protected IUserDBService UserDbService { get; private set; }
		protected LocationDBService LocationDbService { get; private set; }
		protected ILoginApiService LoginApiService { get; private set; }
		protected ISettingsService SettingsService { get; private set; }
		protected ILocationsService LocationsService { get; private set; }
		protected IMessagingService MessagingService { get; private set; }
		protected IServerVersionInitializer ServerVersionInitializer { get; private set; }
		protected IServerVersionCompatibility ServerVersionCompatibility { get; private set; }
		protected ICommonCompatibilityManager CommonCompatibilityManager { get; private set; }
		protected IPermissionsManager PermissionsManager { get; private set; }
		protected ILoginApiService_06_60 LoginApiService_06_60 { get; private set; }
		#endregion

		public LoginService(IUserDBService userDBService,
		                    LocationDBService locationDBService,
		                    ILoginApiService loginApiService,
		                    ISettingsService settingsService,
		                    ILocationsService locationsService,
		                    IMessagingService messagingService,
		                    IServerVersionInitializer serverVersionInitializer,
		                    IServerVersionCompatibility serverVersionCompatibility,
		                    ICommonCompatibilityManager commonCompatibilityManager,
		                    ISideMenuNavigationStateStorage sideMenuNavigationStateStorage,
		                    IPermissionsManager permissionsManager,
		                    ILoginApiService_06_60 loginApiService_06_60)
		{
			_sideMenuNavigationStateStorage = sideMenuNavigationStateStorage;
			ServerVersionCompatibility = serverVersionCompatibility;
			CommonCompatibilityManager = commonCompatibilityManager;
			this.UserDbService = userDBService;
			this.LocationDbService = locationDBService;
			this.LoginApiService = loginApiService;
			this.SettingsService = settingsService;
			this.LocationsService = locationsService;
			this.MessagingService = messagingService;
			this.ServerVersionInitializer = serverVersionInitializer;
			this.PermissionsManager = permissionsManager;
			LoginApiService_06_60 = loginApiService_06_60;
		}

		/// <summary>
		/// Reads the database on every access, so it reflects the latest SaveLoggedInUserData call.
		/// </summary>
		public UserDBModel CurrentUser => this.UserDbService.GetLastLoggedInUser();

		public async Task<bool> LoginAsync(string userName, string password, bool rememberMe = false)
		{
			// Clears any stored session before the request, so a failed or skipped login leaves no
			// earlier session id behind.
			this.ResetStoredSession();
			bool userLoggedIn = false;
			// With no server URL, no request is made and the method returns false.
			if (!string.IsNullOrEmpty(ApiService.ServerUrl))
			{
				LoginResultApiModel resultModel = await this.LoginApiService.LoginAsync(userName, password).ConfigureAwait(false);
				// Permissions and server version are set from the response even when Success is
				// false, so a failed attempt still updates them.
				resultModel.ApplyServerSettings();
				PermissionsManager.Initialize(resultModel.SessionState?.SessionUser?.PermissionList);
				ServerVersionInitializer.Initialize(resultModel.GetServerVersion(ServerVersionCompatibility));
				if (resultModel.Success)
				{
					ImpactPreferencesHelper.IsNeedToUpdateAppConfigs = false;
					// A successful response from a server below the minimal compatible version is
					// still treated as not logged in.
					userLoggedIn = resultModel.Success && ServerVersionCompatibility.IsCompatibleWithMinimal;
					if (userLoggedIn)
					{
						// A missing session state stores location id 0.
						this.SaveLoggedInUserData(userName, rememberMe, resultModel.SessionState?.LocationId ?? 0, resultModel.GetLocations());
					}
					else
					{
						// On the incompatible-version branch, the user is told why through the
						// business-layer error message instead of being logged in.
						MessagingService.Send(this, MessagingCenterKey.BusinessLayerErrorMessageKey.ToString(), new Infrastructure.Extensions.NotificationArguments<(string Title, string Message)>()
							                      {Argument = (CommonResources.ErrorTitle, resultModel.GetErrorMessage(ServerVersionCompatibility))});
					}

					// Analytics runs after any successful response, including the
					// incompatible-version case, and uses whatever user was last saved.
					Common.DB.Models.UserDBModel currentUser = this.UserDbService.GetLastLoggedInUser();
					if (currentUser?.UserId != 0)
					{
						Common.Services.AnalyticsService.Instance.TrackEvent(new Common.Analytics.LogInEvent(true) {LocationName = LocationsService.GetCurrentLocation()?.Name});
						Common.Services.AnalyticsService.SetUser();
						Common.Services.AnalyticsService.Instance.UpdateUserProperties();
					}
				}
				else if (resultModel.Message == ApiResources.incorrect_username_or_password_message)
				{
					// A failed login is tracked only when the server message equals the known
					// incorrect-credentials text, and the event records the typed user name.
					Common.Services.AnalyticsService.Instance.TrackEvent(new Common.Analytics.LogInEvent(false) {UserID = userName});
				}
			}

			return userLoggedIn;
		}

		public async Task<bool> LogoutAsync()
		{
			// Local state is cleared before the server call, so the app is logged out locally even
			// if the server request returns false.
			BaseAppSettings.Instance.NeedToCheckConnectionStatus = false;
			DownloadManager.FlushCaches();
			BaseAppSettings.Instance.CurrentLocation = new KeyValuePair<long, string>();
			this.PermissionsManager.Reset();
			SettingsService.SetSetting(SettingType.AppSettings, null);
			this._sideMenuNavigationStateStorage.SelectedDetailViewModelType = null;
			SettingsService.SetSetting(SettingType.SiteName, null);
			// Stops the service on the main thread and waits for it to finish before the server
			// logout.
			await DeviceExtensions.BeginInvokeOnMainThreadAsync(() => DependencyService.Get<IAbbiService>().StopService()).ConfigureAwait(false);
			var notificationService = DependencyService.Resolve<INotificationService>();
			// The push token is passed so the server can drop this device; a missing notification
			// service sends null.
			bool result = await LoginApiService_06_60.LogOutAsync(notificationService?.FCMToken).ConfigureAwait(false);
			// Runs whatever the server returned, and the method returns that server result.
			this.ResetStoredSession();
			return result;
		}

		/// <summary>
		/// Unlike LoginAsync, this neither clears nor saves the session; it returns the user name,
		/// location id and locations, and the caller must persist them, for example through
		/// SaveLoggedInUserData.
		/// </summary>
		public async Task<SsoLoginResultModel> LoginViaSsoAsync(string samlResponse)
		{
			// Returned as constructed when there is no server URL or the login failed.
			SsoLoginResultModel result = new SsoLoginResultModel();
			if (!string.IsNullOrEmpty(ApiService.ServerUrl))
			{
				SsoLoginResultApiModel apiResultModel = await this.LoginApiService.LoginViaSsoAsync(samlResponse).ConfigureAwait(false);
				apiResultModel.ApplyServerSettings();
				PermissionsManager.Initialize(apiResultModel.SessionState?.SessionUser?.PermissionList);
				ServerVersionInitializer.Initialize(apiResultModel.GetServerVersion(ServerVersionCompatibility));
				if (apiResultModel.Success)
				{
					ImpactPreferencesHelper.IsNeedToUpdateAppConfigs = false;
					if (ServerVersionCompatibility.IsCompatibleWithMinimal)
					{
						result.UserName = apiResultModel.Username;
						result.LocationId = apiResultModel.SessionState?.LocationId ?? 0;
						result.Locations = apiResultModel.GetLocations();
						result.UserLoggedIn = true;
					}
					else
					{
						MessagingCenter.Send(this, MessagingCenterKey.BusinessLayerErrorMessageKey.ToString(), new Infrastructure.Extensions.NotificationArguments<(string Title, string Message)>()
						{Argument = (CommonResources.ErrorTitle, apiResultModel.GetErrorMessage(ServerVersionCompatibility))});
					}
				}
			}

			return result;
		}

		public void SaveLoggedInUserData(string userName, bool rememberMe, long locationId, IEnumerable<LocationDBModel> locations)
		{
			// Must run after a login request, because the session id saved below is read from
			// ApiService at that moment.
			this.UserDbService.Login(userName, rememberMe, locationId);
			this.LocationDbService.SaveLocations(locations);
			SettingsService.SetSetting(SettingType.SessionId, ApiService.SessionId);
		}

		public async Task<bool> UpdateTokenAsync(string oldToken)
		{
			// The token argument is not used; the device is registered for push again and the
			// server's success flag is returned.
			var result = await this.LoginApiService_06_60.RegisterDeviceForPushAsync().ConfigureAwait(false);
			return result.Success;
		}

		/// <summary>
		/// Clears the same three keys at the start of login and at the end of logout.
		/// </summary>
		private void ResetStoredSession()
		{
			SettingsService.SetSetting(SettingType.SessionId, null);
			SettingsService.SetSetting(SettingType.SessionIdUTF, null);
			SettingsService.SetSetting(SettingType.SiteName, null);
		}
	}
}

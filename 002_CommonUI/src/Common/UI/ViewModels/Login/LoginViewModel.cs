/*
 * Login page view model that builds its own LoginFormViewModel and supplies the form's login and
 * SSO commands. Logging in first requires a server URL; without one it opens the host-name page
 * and flags an automatic login for the next populate. A successful login then either opens
 * location selection or selects the stored current location, setting IsLoggedIn.
 * ShouldResetCredentials makes the next populate reload the username from settings and clear the
 * password, and results from the host-name page update the form's SSO flag.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Analytics;
using Common.Api.Abstract;
using Common.Attributes;
using Common.Api.Abstract;
using Common.Helpers;
using Common.Infrastructure;
using Common.Infrastructure.AppState;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.NavigationData;
using Common.Resources;
using Common.UI.Interfaces;
using Common.UI.Interfaces.Managers;
using Common.UI.ViewModels.HostName;
using Common.ViewModels;
using Xamarin.Forms;

namespace Common.UI.ViewModels.Login
{
	[Login]
	[AnalyticsPage("Login")]
	public class LoginViewModel : BasePageViewModel, IAcceptsResult<HostNameViewModel.ScreenResult>
	{
		#region -- Fields --

		private bool _shouldAutoLogin;
		private ICommand _openHostNamePageCommand;
		private LoginFormViewModel _loginFormViewModel;

		#endregion

		#region -- Constructors --

		public LoginViewModel(INavigationService navigationService,
			IDialogService dialogService,
			ILocationManager locationManager,
			ILocationsService locationsService,
			ISettingsService settingsService,
			ILoginConfigurationManager loginConfigurationManager)
			: base(navigationService, dialogService)
		{
			SettingsService = settingsService;
			LocationManager = locationManager;
			LocationsService = locationsService;

			// Starts false, so the first populate refills the form only when the saved remember-me
			// flag is set.
			ShouldResetCredentials = false;
			PopulateOptions.PopulateOnResume = false;

			LoginFormViewModel = new LoginFormViewModel(settingsService, loginConfigurationManager);
		}

		#endregion

		#region -- Properties --

		protected ILocationManager LocationManager { get; private set; }

		protected ILocationsService LocationsService { get; private set; }

		protected ISettingsService SettingsService { get; private set; }

		public override string PageName => "Login";

		/// <summary>
		/// Keeps the form's loading flag in step with the page's. The null check covers the form
		/// not being assigned yet.
		/// </summary>
		public override bool IsLoading
		{
			get => base.IsLoading;
			set
			{
				base.IsLoading = value;
				if (LoginFormViewModel != null)
				{
					LoginFormViewModel.IsLoading = value;
				}
			}
		}

		public ImageSource InfoLabelIcon => ImageSourceHelper.GetImageSource("info_bar_icon", PageName);

		/// <summary>
		/// The year comes from the local clock on each read.
		/// </summary>
		public string SignatureText => $"{CommonResources.AllRightsReservedSign} {DateTime.Now.Year} {CommonResources.Signature}";

		public bool IsLoggedIn { get; private set; }

		public ICommand OpenHostNamePageCommand =>
			_openHostNamePageCommand ??
			(_openHostNamePageCommand =
				new ThreadSafeCommand(async () =>
				{
					// Cleared so that returning from the host page leaves the fields alone, unless
					// OnScreenResult or a later login attempt sets it again.
					ShouldResetCredentials = false;
					await Device.InvokeOnMainThreadAsync(async () => await NavigationService
						.PushAsync<HostNameViewModel>()
						.ConfigureAwait(false))
						.ConfigureAwait(false);
				}, 300, false));

		public LoginFormViewModel LoginFormViewModel
		{
			get => _loginFormViewModel;
			set
			{
				_loginFormViewModel = value;
				if (_loginFormViewModel != null)
				{
					// Both commands are rebuilt on every assignment and bound to this instance's
					// login logic.
					_loginFormViewModel.LoginCommand = new ThreadSafeCommand(
						async () =>
						{
							await StartLoginLogicAsync().ConfigureAwait(false);
						},
						300,
						false);

					_loginFormViewModel.LoginSsoCommand = new ThreadSafeCommand(
						async () =>
						{
							await OnSsoLoginCommand().ConfigureAwait(false);
						},
						300,
						false);
				}
			}
		}

		public bool ShouldResetCredentials { get; protected set; }

		#endregion

		#region -- Interface implementation --

		public void OnScreenResult(HostNameViewModel.ScreenResult result)
		{
			if (result == null)
			{
				throw new ArgumentNullException(nameof(result));
			}

			// A successful SSO setup cancels any pending auto-login and makes the next populate
			// reset the form.
			LoginFormViewModel.IsSsoEnabled = result.IsSsoLogin;

			if (result.IsSsoLogin)
			{
				_shouldAutoLogin = false;
				ShouldResetCredentials = true;
			}
		}

		#endregion

		#region -- Overrides --

		protected override async Task PopulateDataAsync()
		{
			// Auto-login runs only when an earlier attempt opened the host page for lack of a
			// server and a server URL now exists.
			if (_shouldAutoLogin && !string.IsNullOrEmpty(ApiService.ServerUrl))
			{
				ShouldResetCredentials = true;
				await StartLoginLogicAsync().ConfigureAwait(false);
				_shouldAutoLogin = false;
			}
			else
			{
				var rememberMe = SettingsService.GetLastUserRememberMeFlag();
				// With remember-me saved, Username is refilled with the last user and Password
				// emptied. Without it and with no reset pending, the fields are left untouched.
				if (ShouldResetCredentials || rememberMe)
				{
					LoginFormViewModel.RememberMe = rememberMe;
					LoginFormViewModel.Username = LoginFormViewModel.RememberMe ? SettingsService.GetLastLoggedInUserName() : string.Empty;
					LoginFormViewModel.Password = string.Empty;
					ShouldResetCredentials = false;
				}
			}

			// Cleared on both paths, so at most one auto-login follows each host-page visit.
			_shouldAutoLogin = false;
		}

		#endregion

		#region -- Private helpers --

		protected bool IsCredentialsValid()
		{
			// Sets an error only on the empty field and clears the other; for example, a username
			// with an empty password gives just PasswordError.
			if (string.IsNullOrEmpty(LoginFormViewModel.Username) || string.IsNullOrEmpty(LoginFormViewModel.Password))
			{
				LoginFormViewModel.UsernameError = string.IsNullOrEmpty(LoginFormViewModel.Username) ? CommonResources.LoginEmptyError : string.Empty;
				LoginFormViewModel.PasswordError = string.IsNullOrEmpty(LoginFormViewModel.Password) ? CommonResources.LoginEmptyError : string.Empty;
				return false;
			}

			return true;
		}

		protected virtual async Task<bool> LoginAsync()
		{
			var isSuccessful = false;

			if (IsCredentialsValid())
			{
				// Task.Run unwraps the Task<bool> returned by LoginService.LoginAsync, so result
				// is the login outcome.
				var result = await Task.Run(() => LoginService.LoginAsync(LoginFormViewModel.Username, LoginFormViewModel.Password, LoginFormViewModel.RememberMe)).ConfigureAwait(false);
				isSuccessful = result;
			}

			return isSuccessful;
		}

		private async Task StartLoginLogicAsync()
		{
			// With no server yet, this remembers to log in after the host page is completed and
			// then opens that page.
			if (string.IsNullOrEmpty(ApiService.ServerUrl))
			{
				_shouldAutoLogin = true;
				OpenHostNamePageCommand?.Execute(null);
				return;
			}

			try
			{
				// The reset flag is set before the attempt so the next populate reloads the form,
				// and the finally clears loading even if login throws.
				IsLoading = true;
				ShouldResetCredentials = true;
				var loginResult = await LoginAsync().ConfigureAwait(false);
				if (loginResult)
				{
					BaseAppSettings.ShouldCheckOsVersion = true;
					await SetLocationAsync().ConfigureAwait(false);
				}
			}
			finally
			{
				IsLoading = false;
			}
		}

		private async Task OnSsoLoginCommand()
		{
			// Clears browser cookies before pushing the SSO web login page.
			var webBrowserHelper = DependencyService.Get<IWebBrowserHelper>();
			await webBrowserHelper.ClearAllCookiesAsync().ConfigureAwait(false);
			await NavigationService.PushByAttributeAsync<SsoWebLoginAttribute>().ConfigureAwait(false);
		}

		private async Task SetLocationAsync()
		{
			// With no current location, the user is sent to location selection and the login
			// counts as done. Otherwise IsLoggedIn reflects whether selecting the stored location
			// succeeded.
			var location = LocationsService.GetCurrentLocation();
			if (location == null)
			{
				await Device.InvokeOnMainThreadAsync(async () => await NavigationService
						.PushByAttributeAsync<SelectLocationAttribute, SelectLocationNavigationData>(
							new SelectLocationNavigationData(true))
							.ConfigureAwait(false))
							.ConfigureAwait(false);
				IsLoggedIn = true;
				return;
			}

			var isSuccessful = await LocationManager.SelectLocation(location.Id, false).ConfigureAwait(false);
			IsLoggedIn = isSuccessful;
		}
		#endregion
	}
}

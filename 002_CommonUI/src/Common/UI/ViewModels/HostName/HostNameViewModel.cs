/*
 * Page view model for choosing the server address. It wraps a HostNameFormViewModel and hands that
 * form its own Save and Back commands. On populate it loads the current server URL into the form
 * and turns SSO on when a SAML configuration is stored. Save validates and normalises the URL,
 * then configures SSO or standard login. Unless SSO setup fails, it goes back with a ScreenResult
 * that tells the caller which kind was chosen.
 */
using System;
using System.Globalization;
using Common.Analytics;
using Common.Attributes;
using Common.Api.Abstract;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.UI.Interfaces.Managers;
using Common.ViewModels;
using Xamarin.Forms;
using AppResources = Common.Resources.AppResources.Strings;
using Device = Xamarin.Forms.Device;

namespace Common.UI.ViewModels.HostName
{
	[Attributes.HostName]
	[AnalyticsPage("HostName")]
	public class HostNameViewModel : BasePageViewModel
	{
		#region -- Fields --

		private const char _slash = '/';
		private const char _space = ' ';

		private HostNameFormViewModel _hostNameFormViewModel;

		#endregion

		#region -- Constructors --

		public HostNameViewModel(
			INavigationService navigationService,
			IDialogService dialogService,
			ISettingsService settingsService,
			IServerVersionCompatibility serverVersionCompatibility,
			ILoginConfigurationManager loginConfigurationManager)
			: base(navigationService, dialogService)
		{
			SettingsService = settingsService;
			ServerVersionCompatibility = serverVersionCompatibility;
			LoginConfigurationManager = loginConfigurationManager;

			PopulateOptions.PopulateOnBack = false;
			PopulateOptions.PopulateOnResume = false;
		}

		#endregion

		#region -- Properties --

		protected ISettingsService SettingsService { get; private set; }

		protected IServerVersionCompatibility ServerVersionCompatibility { get; private set; }

		protected ILoginConfigurationManager LoginConfigurationManager { get; private set; }

		public override string PageName => "HostName";

		/// <summary>
		/// Inserts the minimal compatible server version into the footer resource text, formatted
		/// with the invariant culture.
		/// </summary>
		public string ServerVersionNoteBeginPart => string.Format(CultureInfo.InvariantCulture, CommonResources.HostNameFooterNoteBeginPart, ServerVersionCompatibility.MinimalCompatibleVersion);

		public HostNameFormViewModel HostNameFormViewModel
		{
			get => _hostNameFormViewModel;
			set
			{
				// PopulateData, ValidateHostUrl and Save use the form without null checks, so it
				// must be assigned before the page is populated.
				_hostNameFormViewModel = value;

				if (_hostNameFormViewModel != null)
				{
					_hostNameFormViewModel.SaveCommand = SaveCommand;
					_hostNameFormViewModel.CancelCommand = BackCommand;
				}
			}
		}

		#endregion

		#region -- Public helpers --

		public bool ValidateHostUrl()
		{
			if (!string.IsNullOrEmpty(HostNameFormViewModel.HostName))
			{
				// First accepts the text as an absolute URI whose scheme is a key in
				// AppResources.Protocols.
				var validationResult = Uri.TryCreate(HostNameFormViewModel.HostName, UriKind.Absolute, out Uri uri) &&
									   AppResources.Protocols.ContainsKey(uri.Scheme);
				if (!validationResult)
				{
					// Failing that, retries with the "https" entry of Protocols prepended. On
					// success that prefixed text is written back into the form.
					validationResult = Uri.TryCreate(AppResources.Protocols["https"] + HostNameFormViewModel.HostName, UriKind.Absolute, out uri) && AppResources.Protocols.ContainsKey(uri.Scheme);
					if (validationResult)
					{
						HostNameFormViewModel.HostName = AppResources.Protocols["https"] + HostNameFormViewModel.HostName;
					}
				}

				if (validationResult)
				{
					HostNameFormViewModel.HostNameError = string.Empty;
					HostNameFormViewModel.HostName = HostNameFormViewModel.HostName.Trim(_space).TrimEnd(_slash);
				}
				else
				{
					HostNameFormViewModel.HostNameError = CommonResources.InvalidHostUrlMessage;
				}

				return validationResult;
			}

			// An empty field falls back to the placeholder, which PopulateData fills with the
			// form's starting HostName, and that placeholder is accepted without URI checks.
			if (!string.IsNullOrEmpty(HostNameFormViewModel.HostNamePlaceholder))
			{
				HostNameFormViewModel.HostName = HostNameFormViewModel.HostNamePlaceholder;
				HostNameFormViewModel.HostNameError = string.Empty;
				return true;
			}

			return false;
		}

		public override async System.Threading.Tasks.Task Save(object arg)
		{
			if (ValidateHostUrl())
			{
				if (HostNameFormViewModel.IsSsoEnabled)
				{
					IsLoading = true;
					// When isValid is false, the alert is shown only if isSsoLink is true, but the
					// SSO switch is turned off in either case and the page stays open.
					var (isValid, isSsoLink) = await LoginConfigurationManager.ConfigureSsoLoginAsync(HostNameFormViewModel.HostName).ConfigureAwait(false);
					IsLoading = false;

					if (isValid)
					{
						// ScreenResult(true) tells the previous page, which for Login is
						// OnScreenResult, that SSO login was configured.
						Back(new ScreenResult(true));
					}
					else
					{
						if (isSsoLink)
						{
							await DialogService.DisplayAlert(Resources.AlertTitle, Resources.SsoNotAvailableMessage, CommonResources.OkButton).ConfigureAwait(false);
						}

						HostNameFormViewModel.IsSsoEnabled = false;
					}
				}
				else
				{
					LoginConfigurationManager.ConfigureStandardLogin(HostNameFormViewModel.HostName);
					Back(new ScreenResult(false));
				}
			}
		}

		#endregion

		#region -- Overrides --

		protected override void PopulateData()
		{
			base.PopulateData();
			// SetHostName chooses simple or admin mode from ApiService.ServerUrl. The resulting
			// HostName, which is empty for a blank URL, becomes the placeholder that
			// ValidateHostUrl falls back to.
			HostNameFormViewModel.SetHostName(ApiService.ServerUrl);
			HostNameFormViewModel.HostNamePlaceholder = HostNameFormViewModel.HostName;
			HostNameFormViewModel.IsSsoEnabled = LoginConfigurationManager.LoadSamlConfiguration() != null;
		}
		#endregion

		/// <summary>
		/// Result handed back to the previous page; LoginViewModel reads IsSsoLogin from it.
		/// </summary>
		public class ScreenResult
		{
			public ScreenResult(bool isSsoLogin)
			{
				IsSsoLogin = isSsoLogin;
			}

			#region -- Properties --

			public bool IsSsoLogin { get; }

			#endregion
		}
	}
}

/*
 * Bindable state of the login form: the credentials and their error texts, remember-me, loading
 * and hint flags, and the login commands. LoginCommand and LoginSsoCommand are supplied from
 * outside; only the hint toggle is created here. The constructor seeds RememberMe from saved
 * settings and enables SSO when a SAML configuration can be loaded.
 */
using System;
using System.Windows.Input;
using Common.Helpers;
using Common.Infrastructure;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Models;
using Common.UI.Interfaces.Managers;
using Common.ViewModels;
using Xamarin.Forms;

namespace Common.UI.ViewModels.Login
{
	public class LoginFormViewModel : BaseViewModel
	{
		private string _usernameError;
		private string _username;
		private string _passwordError;
		private string _password;
		private bool _rememberMe;
		private bool _isLoading;
		private bool _isHintVisible;
		private ICommand _loginCommand;
		private ICommand _showHintCommand;
		private bool _isSsoEnabled;
		private ICommand _loginSsoCommand;

		#region -- Public Fields --

		public LoginFormViewModel(ISettingsService settingsService, ILoginConfigurationManager loginConfigurationManager)
		{
			// Both services are required, and a null one throws before any state is set.
			if (settingsService == null)
			{
				throw new ArgumentNullException(nameof(settingsService));
			}

			if (loginConfigurationManager == null)
			{
				throw new ArgumentNullException(nameof(loginConfigurationManager));
			}

			SettingsService = settingsService;
			RememberMe = SettingsService.GetLastUserRememberMeFlag();

			IsSsoEnabled = loginConfigurationManager.LoadSamlConfiguration() != null;
		}

		public override string PageName => "Login";

		/// <summary>
		/// Each read asks the helper again for the icon named by the file key and the page name.
		/// </summary>
		public ImageSource UsernameIcon => ImageSourceHelper.GetImageSource("user_icon", PageName);

		public ImageSource PasswordIcon => ImageSourceHelper.GetImageSource("lock_icon", PageName);

		public string UsernameError
		{
			get => _usernameError;
			set
			{
				_usernameError = value;
				OnPropertyChanged(nameof(UsernameError));
			}
		}


		public string Username
		{
			get => _username;
			set
			{
				_username = value;
				// Setting the username, even to the same value, clears its error text. Password
				// below does the same for its own error.
				UsernameError = string.Empty;
				OnPropertyChanged(nameof(Username));
			}
		}

		public string PasswordError
		{
			get => _passwordError;
			set
			{
				_passwordError = value;
				OnPropertyChanged(nameof(PasswordError));
			}
		}

		public string Password
		{
			get => _password;
			set
			{
				_password = value;
				PasswordError = string.Empty;
				OnPropertyChanged(nameof(Password));
			}
		}

		public bool RememberMe
		{
			get => _rememberMe;
			set
			{
				_rememberMe = value;
				OnPropertyChanged(nameof(RememberMe));
			}
		}

		/// <summary>
		/// Mirrored from LoginViewModel.IsLoading, whose setter copies every change here.
		/// </summary>
		public bool IsLoading
		{
			get => _isLoading;
			set
			{
				_isLoading = value;
				OnPropertyChanged(nameof(IsLoading));
			}
		}

		public bool IsHintVisible
		{
			get => _isHintVisible;
			set => SetProperty(ref _isHintVisible, value);
		}

		public ICommand LoginCommand
		{
			get => _loginCommand;
			set
			{
				_loginCommand = value;
				OnPropertyChanged(nameof(LoginCommand));
			}
		}

		public bool IsSsoEnabled
		{
			get => _isSsoEnabled;
			set => SetProperty(ref _isSsoEnabled, value);
		}

		public ICommand ShowHintCommand =>
			_showHintCommand ??
			(_showHintCommand =
				new ThreadSafeCommand(() =>
					{
						// Each tap flips the hint's visibility.
						IsHintVisible = !IsHintVisible;
					},
					300, //because of a bug in onTap gesture recognizer
					false));

		public ICommand LoginSsoCommand
		{
			get => _loginSsoCommand;
			set
			{
				_loginSsoCommand = value;
				OnPropertyChanged(nameof(LoginSsoCommand));
			}
		}

		#endregion

		#region -- Properties --

		/// <summary>
		/// Within this class it is read only in the constructor.
		/// </summary>
		protected ISettingsService SettingsService { get; private set; }

		#endregion
	}
}

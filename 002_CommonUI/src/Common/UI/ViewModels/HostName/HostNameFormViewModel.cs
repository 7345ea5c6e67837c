/*
 * Form state for entering a server address in one of two modes. Simple mode builds the URL by
 * wrapping a company name in DefaultPrefix and DefaultPostfix; admin mode takes the full host name
 * as typed. Setting HostNameCompany rewrites HostName, which in turn drives IsSaveEnabled, and
 * SetHostName picks the mode from an existing URL. Save and Cancel commands are assigned from
 * outside.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Common.Infrastructure;
using Common.ViewModels;

namespace Common.UI.ViewModels.HostName
{
	public class HostNameFormViewModel : BaseViewModel
	{
		public const string DefaultPrefix = "https://";
		public const string DefaultPostfix = ".hosted-server.example";

		#region -- Fields --

		private string _hostName;
		private string _hostUrlError;
		private string _hostNamePlaceholder;
		private string _hostNameCompany;
		private bool _isAdminMode;
		private bool _isSsoEnabled;
		private ICommand _saveCommand;
		private ICommand _cancelCommand;
		private ICommand _changeModeCommand;

		#endregion

		#region -- Properties --

		public string HostNamePlaceholder
		{
			get => _hostNamePlaceholder;
			set
			{
				SetProperty(ref _hostNamePlaceholder, value);
				// The company placeholder is derived from HostNamePlaceholder, so bound views are
				// told to re-read it as well.
				OnPropertyChanged(nameof(HostNameCompanyPlaceholder));
			}
		}

		public string HostName
		{
			get => _hostName;
			set
			{
				SetProperty(ref _hostName, value);
				OnPropertyChanged(nameof(IsSaveEnabled));
			}
		}

		public string HostNameError
		{
			get => _hostUrlError;
			set => SetProperty(ref _hostUrlError, value);
		}

		public string HostNameCompany
		{
			get => _hostNameCompany;
			set
			{
				SetProperty(ref _hostNameCompany, value);
				HostName = GetHostName(HostNameCompany);
			}
		}

		public string HostNameCompanyPlaceholder
		{
			get
			{
				// Falls back to the resource text when the placeholder is empty or is not in
				// prefix/postfix form.
				if (!string.IsNullOrEmpty(HostNamePlaceholder) && IsValidForSimpleMode(HostNamePlaceholder))
				{
					return GetCompanyNamePart(HostNamePlaceholder);
				}

				return CommonResources.CompanyPlaceholder;
			}
		}

		public bool IsAdminMode
		{
			get => _isAdminMode;
			set
			{
				_isAdminMode = value;
				OnPropertyChanged(nameof(IsAdminMode));
			}
		}

		public bool IsSaveEnabled => !string.IsNullOrEmpty(HostName);

		public bool IsSsoEnabled
		{
			get => _isSsoEnabled;
			set => SetProperty(ref _isSsoEnabled, value);
		}

		public ICommand SaveCommand
		{
			get => _saveCommand;
			set => SetProperty(ref _saveCommand, value);
		}

		public ICommand CancelCommand
		{
			get => _cancelCommand;
			set => SetProperty(ref _cancelCommand, value);
		}

		public ICommand ChangeModeCommand =>
			_changeModeCommand ??
			(_changeModeCommand =
				new ThreadSafeCommand(() =>
					{
						// Switching mode clears both fields. Clearing HostNameCompany also sets
						// HostName to empty again through its setter.
						IsAdminMode = !IsAdminMode;
						HostName = string.Empty;
						HostNameCompany = string.Empty;
					},
					300, //because of a bug in onTap gesture recognizer
					false));

		#endregion

		public void SetHostName(string hostName)
		{
			// A blank value, or one wrapped in the default prefix and postfix, opens simple mode
			// showing only the middle part. Anything else opens admin mode with the raw URL.
			if (IsValidForSimpleMode(hostName))
			{
				IsAdminMode = false;
				HostNameCompany = GetCompanyNamePart(hostName);
			}
			else
			{
				IsAdminMode = true;
				HostName = hostName;
			}
		}

		private static bool IsValidForSimpleMode(string hostName)
		{
			// Uses ordinal comparison, and blank input counts as simple, so an unset server starts
			// in simple mode.
			return string.IsNullOrWhiteSpace(hostName)
					|| (hostName.StartsWith(DefaultPrefix, StringComparison.Ordinal)
					&& hostName.EndsWith(DefaultPostfix, StringComparison.Ordinal));
		}

		private static string GetCompanyNamePart(string hostName)
		{
			// Removes every occurrence of the prefix and postfix, not only at the ends; null
			// passes through as null.
			return hostName?
				.Replace(DefaultPrefix, string.Empty)
				.Replace(DefaultPostfix, string.Empty);
		}

		private static string GetHostName(string companyName)
		{
			return string.IsNullOrWhiteSpace(companyName)
				? string.Empty
				: DefaultPrefix + companyName + DefaultPostfix;
		}
	}
}

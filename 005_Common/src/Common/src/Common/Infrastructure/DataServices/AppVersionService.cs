/*
 * Decides whether the app was just installed or just upgraded by comparing the version stored at
 * the last launch with the version reported by the platform's IDeviceInfo service. The stored
 * version is read first from ImpactPreferencesHelper and, only when that is empty, from the older
 * LastApplicationVersion setting. UpdateCurrentVersion moves the value to the preference store and
 * clears that setting.
 */
using System;
using Common.Enums;
using Common.Helpers;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces;
using Xamarin.Forms;

namespace Common.Infrastructure.DataServices
{
	public class AppVersionService : IAppVersionService
	{
		protected ISettingsService SettingsService { get; private set; }

		public AppVersionService(ISettingsService settingsService) => SettingsService = settingsService;
		
		public bool IsUpdatedApp
		{
			get
			{
				var lastAppVersion = ImpactPreferencesHelper.LastApplicationVersion;
				var currentAppVersion = DependencyService.Get<IDeviceInfo>()?.GetApplicationVersion();
				var currentVersion = Version.Parse(currentAppVersion);
				
				var lastVersion = string.IsNullOrEmpty(lastAppVersion) ? null : Version.Parse(lastAppVersion);
				if (lastVersion is null)
				{
					var oldVersion = SettingsService.GetSetting(SettingType.LastApplicationVersion);
					lastVersion = string.IsNullOrEmpty(oldVersion) ? null : Version.Parse(oldVersion);
				}
				// Versions compare component by component, so "1.2" and "1.2.0" count as
				// different; with no stored version in either place the result is false.
				return lastVersion != null && lastVersion != currentVersion;
			}
		}
		
		public bool IsNewInstall
		{
			get
			{
				var oldVersion = SettingsService.GetSetting(SettingType.LastApplicationVersion);
				var lastAppVersion = ImpactPreferencesHelper.LastApplicationVersion;

				return string.IsNullOrEmpty(oldVersion) && string.IsNullOrEmpty(lastAppVersion);
			}
		}

		public void UpdateCurrentVersion()
		{
			SettingsService.RemoveSetting(SettingType.LastApplicationVersion);
			var deviceInfo = DependencyService.Get<IDeviceInfo>();
			ImpactPreferencesHelper.LastApplicationVersion = deviceInfo.GetApplicationVersion();
		}
	}
}

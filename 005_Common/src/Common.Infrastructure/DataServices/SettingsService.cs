/*
 * Stores application settings as string values keyed by SettingType through the settings database
 * service. Typed settings are saved and loaded as JSON on top of these string accessors. Changing
 * the server URL also updates the API base address, clears local storage and records an analytics
 * event. Remember-me and last-login lookups read from the user database service.
 */
namespace Common.Infrastructure.DataServices
{
	using System;
	using System.Collections.Generic;
	using Common.Api.Abstract;
	using Common.DB.Interfaces;
	using Common.DB.Models;
	using Common.Enums;
	using Common.Infrastructure.AppState;
	using Common.Infrastructure.DataServices.Interfaces;
	using Common.Services;
	using Newtonsoft.Json;

	public class SettingsService : ISettingsService 
	{
		protected IDBProcessor DbProcessor { get; private set; }

		protected IUserDBService UserDbService { get; private set; }

		private ISettingsDBService SettingsDbService { get; }

		public SettingsService(ISettingsDBService settingsDbService, IDBProcessor dbProcessor, IUserDBService userDbService)
		{
			this.DbProcessor = dbProcessor;
			this.UserDbService = userDbService;
			this.SettingsDbService = settingsDbService;
		}

		public string GetSetting(SettingType settingType)
		{
			var setting = this.SettingsDbService.GetSetting(settingType);
			// A missing setting reads as an empty string, not null.
			return setting != null ? setting.Value : string.Empty;
		}
		
		public TValue GetJsonSetting<TValue>(SettingType settingType)
		{
			try
			{
				String jsonSetting = this.GetSetting(settingType);
				// An empty or whitespace value returns default(TValue), the same result as a
				// missing setting.
				if (string.IsNullOrWhiteSpace(jsonSetting))
				{
					return default(TValue);
				}

				if (typeof(TValue) == typeof(bool))
				{
					// Boolean settings are parsed with BooleanJsonConverter rather than the
					// default rules.
					return JsonConvert.DeserializeObject<TValue>(jsonSetting, new BooleanJsonConverter());
				}

				return JsonConvert.DeserializeObject<TValue>(jsonSetting);
			}
			catch (JsonSerializationException e)
			{
				AnalyticsService.TrackError(e, new Dictionary<string, string>() { { "SettingType", settingType.ToString() } });
				return default(TValue);
			}
			catch (JsonReaderException e)
			{
				AnalyticsService.TrackError(e, new Dictionary<string, string>() { { "SettingType", settingType.ToString() } });
				return default(TValue);
			}
		}

		public void SetSetting(SettingType settingType, string settingValue)
		{
			// Updates the stored row when one exists, otherwise creates a new row with this key.
			var appSetting = this.SettingsDbService.GetSetting(settingType) ?? new ApplicationSettingDBModel() { Key = settingType };
			appSetting.Value = settingValue;
			this.SettingsDbService.SaveSetting(appSetting);
		}

		public void SetJsonSetting<TValue>(SettingType settingType, TValue settingValue)
		{
			var serializedJsonSetting = JsonConvert.SerializeObject(settingValue);
			this.SetSetting(settingType, serializedJsonSetting);
		}
		
		public void SetServerUrl(string url)
		{
			var appSetting = this.SettingsDbService.GetSetting(SettingType.ServerUrl) ?? new ApplicationSettingDBModel { Key = SettingType.ServerUrl };
			// An unchanged URL does nothing, so storage is cleared only when the server really
			// changes.
			if (appSetting.Value != url)
			{
				// The API base address changes together with the stored value, before storage is
				// cleared and the event is sent.
				ApiService.ServerUrl = appSetting.Value = url;
				this.SettingsDbService.SaveSetting(appSetting);
				DbProcessor.ClearStorage(true);
				Common.Services.AnalyticsService.Instance.TrackEvent(new Common.Analytics.ZenvaVoUrlChangedEvent { ServerUrl = ApiService.ServerUrl });
			}
		}

		public bool GetLastUserRememberMeFlag()
		{
			var user = this.UserDbService.GetLastRememberedUser();
			// Returns false when no remembered user exists.
			return user != null && user.RememberMe;
		}

		public string GetLastLoggedInUserName()
		{
			var user = this.UserDbService.GetLastLoggedInUser();
			return user != null ? user.Login : string.Empty;
		}

		public void RemoveSetting(SettingType type)
		{
			this.SettingsDbService.RemoveSetting(type);
		}
	}
}

/*
 * Switches the app between SSO (SAML) login and standard login for a given server host.
 * ConfigureSsoLoginAsync points the settings at the host and asks the login API for the SSO
 * configuration. If that configuration is usable, it is saved as a JSON SAML setting in the
 * settings database; otherwise the earlier server URL is restored. ConfigureStandardLogin sets the
 * host and blanks the stored SAML setting, which LoadSamlConfiguration then reports as null.
 */
using System.Threading.Tasks;
using Common.Api.Interfaces;
using Common.DB.Interfaces;
using Common.DB.Models;
using Common.Enums;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Models;
using Common.UI.Interfaces.Managers;
using Newtonsoft.Json;

namespace Common.UI.Managers
{
    public class LoginConfigurationManager : ILoginConfigurationManager
	{
        protected ILoginApiService LoginApiService
        {
            get;
            private set;
        }

        protected ISettingsDBService SettingsDbService
        {
            get;
            private set;
        }

        protected IUserDBService UserDbService
        {
            get;
			private set;
        }

	    protected ISettingsService SettingsService
	    {
		    get;
		    private set;
	    }

        public LoginConfigurationManager(ILoginApiService loginApiService, ISettingsDBService settingsDbService,
            IUserDBService userDbService, ISettingsService settingsService)
        {
            LoginApiService = loginApiService;
            SettingsDbService = settingsDbService;
            UserDbService = userDbService;
            SettingsService = settingsService;
        }

        public async Task<(bool success, bool ssoNotAvailable)> ConfigureSsoLoginAsync(string hostName)
        {
			bool success = false;
			bool ssoNotAvailable = false;
	        // The old URL is kept so that a failed SSO check leaves the previous server
	        // configured.
	        string previousServerUrl = SettingsService.GetSetting(SettingType.ServerUrl);
	        // The new host is in settings before the SSO request is made, and it stays there only
	        // on success.
	        SettingsService.SetServerUrl(hostName);

			var ssoConfiguration = await LoginApiService.GetSsoConfigurationAsync().ConfigureAwait(false);

	        // Success needs no error code, SSO enabled, and at least one of IdP- or SP-initiated
	        // login; for example, SsoEnabled true with both initiations off counts as failure.
	        if (string.IsNullOrEmpty(ssoConfiguration.ErrorCode) && ssoConfiguration.SsoEnabled
	            && (ssoConfiguration.IdpInitiationEnabled || ssoConfiguration.SpInitiationEnabled))
	        {
		        SaveSamlConfiguration(new SamlConfigurationModel(ssoConfiguration));
                UserDbService.ClearLastRememberUserFlag();

                success = true;
			}
	        else
	        {
		        // A message equal to the unreachable-server text returns (false, false), which
		        // separates a connection problem from a server without usable SSO, which returns
		        // (false, true).
		        if (ssoConfiguration.Message != ApiResources.server_not_reachable_message)
		        {
			        ssoNotAvailable = true;
		        }

		        SettingsService.SetServerUrl(previousServerUrl);
	        }

			return (success, ssoNotAvailable);
        }

        public SamlConfigurationModel LoadSamlConfiguration()
        {
			// A missing row becomes a new model whose null Value makes the method return null; the
			// empty string written by ClearSamlConfiguration gives the same result.
			var options = SettingsDbService.GetSetting(SettingType.SamlConfiguration)
			    ?? new ApplicationSettingDBModel { Key = SettingType.SamlConfiguration };

			if (string.IsNullOrEmpty(options.Value))
            {
                return null;
            }

            return JsonConvert.DeserializeObject<SamlConfigurationModel>(options.Value);
        }

		public void ConfigureStandardLogin(string hostName)
        {
			SettingsService.SetServerUrl(hostName);
			ClearSamlConfiguration();
        }

        private void SaveSamlConfiguration(SamlConfigurationModel samlConfigurationModel)
        {
            string serializedModel = JsonConvert.SerializeObject(samlConfigurationModel);
            var option = SettingsDbService.GetSetting(SettingType.SamlConfiguration)
                ?? new ApplicationSettingDBModel { Key = SettingType.SamlConfiguration };

            // The setting is written only when the serialized JSON differs, so saving the same
            // configuration again does not touch the database.
            if (option.Value != serializedModel)
            {
                option.Value = serializedModel;
                SettingsDbService.SaveSetting(option);
            }
        }

		private void ClearSamlConfiguration()
	    {
			var option = SettingsDbService.GetSetting(SettingType.SamlConfiguration) 
                ?? new ApplicationSettingDBModel { Key = SettingType.SamlConfiguration };

			// The setting is saved unconditionally, so afterwards a row with an empty value exists
			// even if there was none before.
			option.Value = string.Empty;
			SettingsDbService.SaveSetting(option);
        }
    }
}

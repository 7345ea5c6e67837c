/*
 * Settings keyed by SettingType, read and written as plain strings or as typed values through the
 * Json methods. It also has a server URL setter, reads of the last login, and removal.
 */
using Common.Enums;

namespace Common.Infrastructure.DataServices.Interfaces
{
    public interface ISettingsService
    {
        string GetSetting(SettingType settingType);

        TValue GetJsonSetting<TValue>(SettingType settingType);

        void SetSetting(SettingType settingType, string settingValue);

        void SetJsonSetting<TValue>(SettingType settingType, TValue settingValue);

        void SetServerUrl(string url);

        bool GetLastUserRememberMeFlag();

        string GetLastLoggedInUserName();

        void RemoveSetting(SettingType type);
    }
}

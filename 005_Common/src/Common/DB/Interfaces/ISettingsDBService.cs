/*
 * Reads, saves and removes stored application settings, selected by their SettingType.
 */
using Common.DB.Models;
using Common.Enums;

namespace Common.DB.Interfaces
{
    public interface ISettingsDBService
    {
        ApplicationSettingDBModel GetSetting(SettingType type);

        void SaveSetting(ApplicationSettingDBModel setting);

        void RemoveSetting(SettingType type);
    }
}

/*
 * Reads, writes and deletes application settings keyed by SettingType, each through DBService's
 * lock and retry.
 */
using Common.DB.Abstract;
using Common.DB.Interfaces;
using Common.DB.Models;
using Common.Enums;

namespace Common.DB.Concreate
{
    public class SettingsDBService : DBService, ISettingsDBService
    {
        public ApplicationSettingDBModel GetSetting(SettingType type)
        {
            // Returns null when no row has this key.
            return GetWithRetries(connection => connection.Find<ApplicationSettingDBModel>(type));
        }

        public void SaveSetting(ApplicationSettingDBModel setting)
        {
            // InsertOrReplace overwrites a row with the same key, so saving twice keeps one row.
            ExecWithRetries(connection => connection.InsertOrReplace(setting));
        }

        public void RemoveSetting(SettingType type)
        {
            ExecWithRetries(connection => connection.Delete<ApplicationSettingDBModel>(type));
        }
    }
}

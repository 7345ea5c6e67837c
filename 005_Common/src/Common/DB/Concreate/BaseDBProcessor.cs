/*
 * Opens a read-write SQLite file, creating it when missing, and publishes its connection as
 * CurrentConnection for the DB services. CreateStorage reads the stored scheme version and walks
 * DatabaseUpgradeList once, in list order. It runs each step whose start version equals the
 * current one, then writes the reached version to the settings table. Steps must therefore be
 * listed in ascending order, because a step placed before the one that reaches its start version
 * is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.DB.Abstract;
using Common.DB.Interfaces;
using Common.DB.Models;
using Common.Enums;
using SQLite;

namespace Common.DB.Concreate
{
    /// <summary>
    ///  Opens the app's SQLite file and takes it to the last scheme version through <see cref="DatabaseUpgradeList"/>.
    /// </summary>
    public abstract class BaseDBProcessor : DBService, IDBProcessor
    {
        private readonly SQLiteConnectionWithLock _connection;

        protected BaseDBProcessor(string path)
        {
            // FullMutex serializes use of the connection across threads. The final true stores
            // DateTime values as ticks.
            _connection = new SQLiteConnectionWithLock(new SQLiteConnectionString(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex, true));
            // Every new processor replaces the shared connection. Services read it at each call,
            // so they all move to this database.
            CurrentConnection = _connection;
        }

        /// <summary>
        ///  The connection of the database opened last; the DB services work on it.
        /// </summary>
        public static SQLiteConnectionWithLock CurrentConnection { get; private set; }

        public IList<BaseDBUpgrade> DatabaseUpgradeList { get; set; } = new List<BaseDBUpgrade>();

        protected override SQLiteConnectionWithLock Connection => _connection;

        public void CreateStorage()
        {
            ExecWithRetries(connection =>
            {
                var version = ReadSchemeVersion(connection);
                foreach (var upgrade in DatabaseUpgradeList)
                {
                    // Example: stored version 1 with steps 1→2 and 2→3 in that order: both run and
                    // 3 is saved. A step whose CanUpgrade is false leaves the version unchanged,
                    // and every later step is matched against that version.
                    if (upgrade.UpgradeFromDatabaseVersion == version && upgrade.CanUpgrade(connection))
                    {
                        upgrade.UpgradeAction(connection);
                        version = upgrade.UpgradeToDatabaseVersion;
                    }
                }

                connection.CreateTable<ApplicationSettingDBModel>(CreateFlags.None);
                // The reached version is saved even when no step ran, so a new file records 0
                // unless a step starts from 0.
                connection.InsertOrReplace(new ApplicationSettingDBModel { Key = SettingType.DBSchemeVersion, Value = version.ToString() });
            }, caption: nameof(CreateStorage));
        }

        public virtual void ClearStorage(bool withUsers)
        {
            // With withUsers false, the base class deletes nothing.
            if (withUsers)
            {
                ExecWithRetries(connection =>
                {
                    connection.DeleteAll<UserDBModel>();
                    connection.DeleteAll<LocationDBModel>();
                }, caption: nameof(ClearStorage));
            }
        }

        private static int ReadSchemeVersion(SQLiteConnectionWithLock connection)
        {
            if (connection.GetTableInfo("ApplicationSetting").Any())
            {
                var setting = connection.Find<ApplicationSettingDBModel>(SettingType.DBSchemeVersion);
                // A missing row or a value that is not a number counts as version 0.
                return int.TryParse(setting?.Value, out var version) ? version : 0;
            }

            // Without ApplicationSetting, an older DBSetting table marks version 1. A new file has
            // neither table and starts at 0.
            return connection.GetTableInfo("DBSetting").Any() ? 1 : 0;
        }
    }
}

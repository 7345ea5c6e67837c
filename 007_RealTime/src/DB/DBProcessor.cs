/*
 * Builds the SQLite storage object for this app and clears its stored data. GetDbProcessor reads
 * the connection path from AppSettings and registers the ordered upgrade steps before calling
 * CreateStorage. ClearStorage empties the app's own tables before handing over to the base class.
 */
using System.Collections.Generic;
using Common.DB.Concreate;
using Common.DB.Models;
using RealTime.DB.Models;
using RealTime.DB.Upgrade;
using SQLite;

namespace RealTime.DB
{
    public class DBProcessor : BaseDBProcessor
    {
        public DBProcessor(string path) : base(path)
        {
        }

        /// <summary>
        /// Returns null rather than throwing when no connection path is configured, so callers must
        /// check the result.
        /// </summary>
        public static DBProcessor GetDbProcessor()
        {
            var appSettings = AppSettings.Instance;
            if (string.IsNullOrEmpty(appSettings.DBConnectionPath))
            {
                return null;
            }

            var dbprocessor = new DBProcessor(appSettings.DBConnectionPath)
            {
                DatabaseUpgradeList = new List<Common.DB.Abstract.BaseDBUpgrade>
                {
                    new DatabaseInitializer(),
                    new DatabaseUpgrade1(),
                    new DatabaseUpgrade2(),
                    new DatabaseUpgrade3(),
                    new DatabaseUpgrade4(),
                    new DatabaseUpgrade5(),
                    new DatabaseUpgrade6(),
                    new DatabaseUpgrade7(),
                    new DatabaseUpgrade8(),
                    new DatabaseUpgrade9(),
                    new DatabaseUpgrade10()
                }
            };

            // The upgrade list is set in the object initializer, so it is already in place when
            // CreateStorage runs.
            dbprocessor.CreateStorage();
            return dbprocessor;
        }

        /// <summary>
        /// Tasks, statistics and metrics are deleted and LastUpdateTime is reset to "0" in one
        /// transaction, retried up to three times. Only then does the base class clear its part,
        /// with withUsers passed through unchanged.
        /// </summary>
        public override void ClearStorage(bool withUsers)
        {
            ExecWithRetries(connection =>
            {
                connection.BeginTransaction();
                connection.DeleteAll<TaskDBModel>();
                connection.DeleteAll<StatisticDBModel>();
                connection.DeleteAll<MetricDBModel>();
                connection.Update(new ApplicationSettingDBModel { Key = Common.Enums.SettingType.LastUpdateTime, Value = "0" });
                connection.Commit();
            }, maxRetries: 3, caption: "ClearStorage");
            base.ClearStorage(withUsers);
        }
    }
}

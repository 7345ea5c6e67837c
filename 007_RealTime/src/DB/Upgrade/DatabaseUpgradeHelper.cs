/*
 * Defines the schema steps that move this app's SQLite database from one version number to the
 * next. Each class states a from and to version and does its work in UpgradeAction.
 * DatabaseInitializer builds every table at once for an empty database. DatabaseUpgrade1 moves
 * data out of the older DB-prefixed tables. Most later steps drop and recreate a single table.
 * CanUpgrade is overridden only by the first two classes, and both test which settings tables
 * already exist.
 */
using System.Linq;
using Common.DB.Models;
using Common.Helpers;
using RealTime.DB.Models;
using SQLite;

namespace RealTime.DB.Upgrade
{
    public class DatabaseInitializer : Common.DB.Abstract.BaseDBUpgrade
    {
        public override int UpgradeFromDatabaseVersion => 0;
        public override int UpgradeToDatabaseVersion => 10;

        /// <summary>
        /// Applies only when neither the DBSetting nor the ApplicationSetting table has any
        /// columns, which marks a database with no earlier schema. Its target of 10 matches the
        /// target of the last step.
        /// </summary>
        public override bool CanUpgrade(SQLiteConnectionWithLock connection)
        {
            var dbSettingsLst = connection?.GetTableInfo("DBSetting");
            var applicationSettingsLst = connection.GetTableInfo("ApplicationSetting");
            return (dbSettingsLst == null || !dbSettingsLst.Any()) && (applicationSettingsLst == null || !applicationSettingsLst.Any());
        }

        public override void UpgradeAction(SQLiteConnectionWithLock connection)
        {
            if (connection == null)
            {
                throw new System.ArgumentNullException(nameof(connection));
            }

            // All six tables are created in one transaction, so the schema is written together or
            // not at all.
            connection.BeginTransaction();
            connection.CreateTable<UserDBModel>(CreateFlags.None);
            connection.CreateTable<LocationDBModel>(CreateFlags.None);
            connection.CreateTable<StatisticDBModel>(CreateFlags.None);
            connection.CreateTable<MetricDBModel>(CreateFlags.None);
            connection.CreateTable<TaskDBModel>(CreateFlags.None);
            connection.CreateTable<NodeDBModel>(CreateFlags.None);
            connection.Commit();
        }
    }

    public class DatabaseUpgrade1 : Common.DB.Abstract.BaseDBUpgrade
    {
        public override int UpgradeFromDatabaseVersion => 1;
        public override int UpgradeToDatabaseVersion => 2;

        /// <summary>
        /// Applies only when the DBSetting table exists, which marks a database that still uses the
        /// older table names.
        /// </summary>
        public override bool CanUpgrade(SQLiteConnectionWithLock connection)
        {
            var existingTableInfo = connection?.GetTableInfo("DBSetting");
            return existingTableInfo != null && existingTableInfo.Any();
        }

        public override void UpgradeAction(SQLiteConnectionWithLock connection)
        {
            if (connection == null)
            {
                throw new System.ArgumentNullException(nameof(connection));
            }

            // Plain DROP TABLE with no IF EXISTS, so this step expects DBMetric to be present.
            connection.Execute("DROP TABLE DBMetric");

            DBHelper.UpgradeTable(
            connection,
            "DBSetting",
            new[] { "Type", "Value" },
            typeof(ApplicationSettingDBModel),
            "ApplicationSetting",
            new[] { "Key", "Value" });

            // Source and target column lists line up by position: the sixth source entry, "0",
            // stands against IsLoggedIn, and RememberMe maps to RememberMe.
            DBHelper.UpgradeTable(
            connection,
            "DBUser",
            new[] { "UserId", "LocationId", "Login", "FullName", "RememberMe", "0" },
            typeof(UserDBModel),
            "User",
            new[] { "UserId", "LocationId", "Login", "FullName", "RememberMe", "IsLoggedIn" });

            // Renames the columns as it copies them: LocationId goes to Id and LocationName goes
            // to Name.
            DBHelper.UpgradeTable(
            connection,
            "DBLocation",
            new[] { "LocationId", "LocationName" },
            typeof(LocationDBModel),
            "Location",
            new[] { "Id", "Name" });

            connection.CreateTable<StatisticDBModel>(CreateFlags.None);
            connection.CreateTable<MetricDBModel>(CreateFlags.None);
            connection.CreateTable<TaskDBModel>(CreateFlags.None);

            // SingleOrDefault expects at most one user row and throws if there are more. With no
            // user, no default metrics are inserted.
            var user = connection.Table<UserDBModel>().SingleOrDefault();
            if (user != null)
            {
                var defaultUserMetrics = RealTime.Helpers.MetricHelper.GetDefaultMetrics(user.UserId);
                connection.InsertAll(defaultUserMetrics);
            }
        }
    }

    public class DatabaseUpgrade2 : Common.DB.Abstract.BaseDBUpgrade
    {
        public override int UpgradeFromDatabaseVersion => 2;
        public override int UpgradeToDatabaseVersion => 3;

        public override void UpgradeAction(SQLiteConnectionWithLock connection)
        {
            connection?.CreateTable<NodeDBModel>(CreateFlags.None);
        }
    }

    public class DatabaseUpgrade3 : Common.DB.Abstract.BaseDBUpgrade
    {
        public override int UpgradeFromDatabaseVersion => 3;
        public override int UpgradeToDatabaseVersion => 4;

        public override void UpgradeAction(SQLiteConnectionWithLock connection)
        {
            // InsertOrReplace writes the LastUpdateTime row with a null value whether or not the
            // row already exists.
            connection?.InsertOrReplace(new ApplicationSettingDBModel
            {
                Key = Common.Enums.SettingType.LastUpdateTime,
                Value = null
            });
        }
    }

    public class DatabaseUpgrade4 : Common.DB.Abstract.BaseDBUpgrade
    {
        public override int UpgradeFromDatabaseVersion => 4;
        public override int UpgradeToDatabaseVersion => 5;

        public override void UpgradeAction(SQLiteConnectionWithLock connection)
        {
            // Dropping and recreating the table throws away all stored statistics and rebuilds the
            // table from the current StatisticDBModel. The same pattern is used in the steps from
            // version 7 to 9.
            connection?.DropTable<StatisticDBModel>();
            connection?.CreateTable<StatisticDBModel>(CreateFlags.None);
        }
    }

    public class DatabaseUpgrade5 : Common.DB.Abstract.BaseDBUpgrade
    {
        public override int UpgradeFromDatabaseVersion => 5;
        public override int UpgradeToDatabaseVersion => 6;

        /// <summary>
        /// Empty body: this step only moves the version number from 5 to 6.
        /// </summary>
        public override void UpgradeAction(SQLiteConnectionWithLock connection)
        {
        }
    }

    public class DatabaseUpgrade6 : Common.DB.Abstract.BaseDBUpgrade
    {
        public override int UpgradeFromDatabaseVersion => 6;
        public override int UpgradeToDatabaseVersion => 7;

        public override void UpgradeAction(SQLiteConnectionWithLock connection)
        {
            // Drops Task with raw SQL and recreates it, so all stored tasks are lost.
            connection?.Execute("DROP TABLE Task");
            connection?.CreateTable<TaskDBModel>(CreateFlags.None);
        }
    }

    public class DatabaseUpgrade7 : Common.DB.Abstract.BaseDBUpgrade
    {
        public override int UpgradeFromDatabaseVersion => 7;
        public override int UpgradeToDatabaseVersion => 7;

        public override void UpgradeAction(SQLiteConnectionWithLock connection)
        {
            connection?.DropTable<StatisticDBModel>();
            connection?.CreateTable<StatisticDBModel>(CreateFlags.None);
        }
    }

    public class DatabaseUpgrade8 : Common.DB.Abstract.BaseDBUpgrade
    {
        public override int UpgradeFromDatabaseVersion => 7;
        public override int UpgradeToDatabaseVersion => 8;

        public override void UpgradeAction(SQLiteConnectionWithLock connection)
        {
            connection?.DropTable<StatisticDBModel>();
            connection?.CreateTable<StatisticDBModel>(CreateFlags.None);
        }
    }

    public class DatabaseUpgrade9 : Common.DB.Abstract.BaseDBUpgrade
    {
        public override int UpgradeFromDatabaseVersion => 8;
        public override int UpgradeToDatabaseVersion => 9;

        public override void UpgradeAction(SQLiteConnectionWithLock connection)
        {
            connection?.DropTable<StatisticDBModel>();
            connection?.CreateTable<StatisticDBModel>(CreateFlags.None);
        }
    }

    /// <summary>
    /// Supplies only the version range. The upgrade work comes from the shared
    /// DatabaseUpgradeUserDBModel base.
    /// </summary>
    public class DatabaseUpgrade10 : Common.DB.Upgrade.DatabaseUpgradeUserDBModel
    {
        public override int UpgradeFromDatabaseVersion => 9;
        public override int UpgradeToDatabaseVersion => 10;
    }
}

using System;
using SQLite;

namespace Common.DB.Abstract
{
    /// <summary>
    ///  One step that takes the database from one scheme version to the next.
    /// </summary>
    public abstract class BaseDBUpgrade
    {
        /// <summary>
        ///  The app's enum of scheme versions; its member Last is the version a database ends at.
        /// </summary>
        public static Type DBSchemeVersionType { get; set; }

        public virtual int UpgradeFromDatabaseVersion => throw new NotImplementedException(ExceptionResources.NeedOverrideUpgradeDB);

        public virtual int UpgradeToDatabaseVersion => throw new NotImplementedException(ExceptionResources.NeedOverrideUpgradeDB);

        public virtual bool CanUpgrade(SQLiteConnectionWithLock connection) => true;

        public abstract void UpgradeAction(SQLiteConnectionWithLock connection);
    }
}

using Common.DB.Abstract;
using Common.DB.Models;
using SQLite;

namespace Common.DB.Upgrade
{
    /// <summary>
    ///  Brings the User table to the columns of <see cref="UserDBModel"/>.
    /// </summary>
    public abstract class DatabaseUpgradeUserDBModel : BaseDBUpgrade
    {
        public override void UpgradeAction(SQLiteConnectionWithLock connection)
        {
            connection?.CreateTable<UserDBModel>(CreateFlags.None);
        }
    }
}

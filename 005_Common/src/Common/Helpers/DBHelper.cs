using System;
using System.Linq;
using SQLite;

namespace Common.Helpers
{
    public static class DBHelper
    {
        /// <summary>
        ///  Moves the rows of an old table into the table of a model, column by column, and drops the old table.
        ///  An old "column" may be a constant, such as "0".
        /// </summary>
        public static void UpgradeTable(SQLiteConnectionWithLock connection, string oldTable, string[] oldColumns, Type newType, string newTable, string[] newColumns)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            connection.CreateTable(newType, CreateFlags.None);
            if (connection.GetTableInfo(oldTable).Any())
            {
                connection.Execute($"INSERT OR REPLACE INTO \"{newTable}\" ({string.Join(", ", newColumns.Select(c => $"\"{c}\""))}) SELECT {string.Join(", ", oldColumns)} FROM \"{oldTable}\"");
                connection.Execute($"DROP TABLE \"{oldTable}\"");
            }
        }
    }
}

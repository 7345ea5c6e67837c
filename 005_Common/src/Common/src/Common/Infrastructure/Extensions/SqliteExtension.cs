/*
 * Runs a query whose rows each hold one value and returns those values as a list. Each row maps
 * onto a private wrapper with a Value property, so the query must name its column Value, e.g.
 * "SELECT COUNT(*) AS Value".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Services;
using SQLite;

namespace Common.Infrastructure.Extensions
{
    public static class SqliteExtension
    {
        public static IList<T> QueryScalar<T>(this SQLiteConnectionWithLock connection, string query) where T : struct
        {
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            return connection.Query<ValueWrapper<T>>(query).Select(w => w.Value).ToList();
        }

        private class ValueWrapper<T> where T : struct
        {
            public T Value { get; set; }
        }
    }
}

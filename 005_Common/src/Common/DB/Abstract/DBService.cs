/*
 * Gives the DB services one way to reach SQLite. Each call takes the connection's lock and runs
 * the given function. When SQLite reports Busy or Locked, it waits 100 ms and tries again, up to
 * maxRetries attempts in all. The connection is BaseDBProcessor.CurrentConnection, read at each
 * call, unless a subclass overrides it.
 */
using System;
using System.Threading;
using Common.DB.Concreate;
using SQLite;

namespace Common.DB.Abstract
{
    /// <summary>
    ///  Base of the services that read and write the app's SQLite database.
    /// </summary>
    public abstract class DBService
    {
        private const int RetryDelay = 100;

        protected virtual SQLiteConnectionWithLock Connection => BaseDBProcessor.CurrentConnection;

        /// <summary>
        ///  Runs an action on the database, again when the file is busy.
        /// </summary>
        protected void ExecWithRetries(Action<SQLiteConnectionWithLock> action, int maxRetries = 3, string caption = null)
        {
            // Wrapping the action in a function that returns true lets both methods share one
            // retry loop.
            GetWithRetries(connection =>
            {
                action(connection);
                return true;
            }, maxRetries, caption);
        }

        protected T GetWithRetries<T>(Func<SQLiteConnectionWithLock, T> func, int maxRetries = 3, string caption = null)
        {
            // With no connection, the call fails at once and is not retried.
            var connection = Connection ?? throw new InvalidOperationException("The database is not open.");

            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    using (connection.Lock())
                    {
                        return func(connection);
                    }
                }
                catch (SQLiteException ex) when (attempt < maxRetries && (ex.Result == SQLite3.Result.Busy || ex.Result == SQLite3.Result.Locked))
                {
                    // Example: with maxRetries 3, attempts 1 and 2 sleep and retry on Busy or
                    // Locked, and the third failure propagates. Other SQLite errors are never
                    // retried.
                    Thread.Sleep(RetryDelay);
                }
            }
        }
    }
}

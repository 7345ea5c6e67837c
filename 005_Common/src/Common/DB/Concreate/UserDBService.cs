/*
 * Keeps the device's users in the User table. Login clears IsLoggedIn on every row and then sets
 * it on the given user in one transaction, so Login leaves one flagged row. The other methods read
 * or change that flagged row, or clear a flag on all rows.
 */
using System.Linq;
using Common.DB.Abstract;
using Common.DB.Interfaces;
using Common.DB.Models;

namespace Common.DB.Concreate
{
    /// <summary>
    ///  The users who logged in on this device; one of them is the last logged in.
    /// </summary>
    public class UserDBService : DBService, IUserDBService
    {
        public UserDBService(IDBProcessor dbProcessor)
        {
            DbProcessor = dbProcessor;
        }

        protected IDBProcessor DbProcessor { get; }

        public UserDBModel GetLastRememberedUser()
        {
            // A logged-in user without RememberMe gives null here, though GetLastLoggedInUser
            // would return that user.
            return GetWithRetries(connection => connection.Table<UserDBModel>().FirstOrDefault(x => x.IsLoggedIn && x.RememberMe));
        }

        public UserDBModel GetLastLoggedInUser()
        {
            return GetWithRetries(connection => connection.Table<UserDBModel>().FirstOrDefault(x => x.IsLoggedIn));
        }

        public void Login(string userName, bool rememberMe, long locationId)
        {
            ExecWithRetries(connection => connection.RunInTransaction(() =>
            {
                connection.Execute("UPDATE \"User\" SET \"IsLoggedIn\" = 0");
                // Login is the primary key, so a known user keeps UserId and FullName, while a new
                // user starts with 0 and null.
                var user = connection.Find<UserDBModel>(userName) ?? new UserDBModel { Login = userName };
                user.RememberMe = rememberMe;
                user.LocationId = locationId;
                user.IsLoggedIn = true;
                // InsertOrReplace writes the whole row, which covers both new and known users.
                connection.InsertOrReplace(user);
            }));
        }

        public void RevertLogin()
        {
            // Clears the flag without deleting any user, so GetLastLoggedInUser then returns null.
            ExecWithRetries(connection => connection.Execute("UPDATE \"User\" SET \"IsLoggedIn\" = 0"));
        }

        public virtual void Update(long locationId, string fullName, long userId)
        {
            ExecWithRetries(connection =>
            {
                var user = connection.Table<UserDBModel>().FirstOrDefault(x => x.IsLoggedIn);
                // When nobody is flagged as logged in, nothing changes.
                if (user != null)
                {
                    user.LocationId = locationId;
                    user.FullName = fullName;
                    user.UserId = userId;
                    connection.Update(user);
                }
            });
        }

        public void ClearLastRememberUserFlag()
        {
            // Clears RememberMe on every row, so GetLastRememberedUser returns null until a Login
            // with rememberMe.
            ExecWithRetries(connection => connection.Execute("UPDATE \"User\" SET \"RememberMe\" = 0"));
        }
    }
}

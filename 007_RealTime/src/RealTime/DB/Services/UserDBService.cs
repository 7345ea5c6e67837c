/*
 * Overrides the shared user update so that a logged-in user seeds default metrics the first time a
 * real user id is assigned.
 */
using Common.DB.Models;
using Common.DB.Interfaces;
using RealTime.DB.Models;
using RealTime.Helpers;
using SQLite;

namespace RealTime.DB.Concrete
{
    public class UserDBService : Common.DB.Concreate.UserDBService
    {
        public UserDBService(IDBProcessor dbProcessor) : base(dbProcessor)
        {
        }

        /// <summary>
        /// With no logged-in user nothing is written.
        /// </summary>
        public override void Update(long locationId, string fullName, long userId)
        {
            ExecWithRetries(connection =>
            {
                var user = connection.Find<UserDBModel>(x => x.IsLoggedIn);
                if (user != null)
                {
                    // UserId 0 is the sign that defaults are needed. The metrics are built for the
                    // incoming userId, and they are inserted before the user row is updated, so
                    // the next call sees a non-zero id and skips seeding.
                    if (user.UserId == 0)
                    {
                        connection.InsertAll(MetricHelper.GetDefaultMetrics(userId));
                    }

                    user.LocationId = locationId;
                    user.FullName = fullName;
                    user.UserId = userId;
                    connection.Update(user);
                }
            });
        }
    }
}

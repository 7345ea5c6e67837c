/*
 * Reads and replaces the stored locations, each call going through DBService's lock and retry. The
 * current location is found through the user row flagged IsLoggedIn.
 */
using System.Collections.Generic;
using System.Linq;
using Common.DB.Abstract;
using Common.DB.Models;

namespace Common.DB.Concreate
{
    public class LocationDBService : DBService
    {
        public int GetLocationCount()
        {
            return GetWithRetries(connection => connection.Table<LocationDBModel>().Count());
        }

        public IList<LocationDBModel> GetLocations()
        {
            return GetWithRetries(connection => connection.Table<LocationDBModel>().ToList());
        }

        /// <summary>
        ///  The location the last logged-in user works at, or null when none is chosen.
        /// </summary>
        public LocationDBModel GetCurrentLocation()
        {
            return GetWithRetries(connection =>
            {
                var user = connection.Table<UserDBModel>().FirstOrDefault(x => x.IsLoggedIn);
                // Returns null when no user is logged in, or when no stored location has the
                // user's LocationId as its key.
                return user == null ? null : connection.Find<LocationDBModel>(user.LocationId);
            });
        }

        public void SaveLocations(IEnumerable<LocationDBModel> locations)
        {
            // Delete and insert share one transaction, so a failed insert keeps the old list, and
            // a Busy retry reruns both. A null list stores no locations.
            ExecWithRetries(connection => connection.RunInTransaction(() =>
            {
                connection.DeleteAll<LocationDBModel>();
                connection.InsertAll(locations ?? Enumerable.Empty<LocationDBModel>());
            }));
        }
    }
}

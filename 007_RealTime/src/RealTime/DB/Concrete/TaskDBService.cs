/*
 * Reads and replaces the task rows kept for one location in the SQLite store, and each query goes
 * through the base class's retry helpers.
 */
using Common.DB.Abstract;
using RealTime.DB.Models;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace RealTime.DB.Concrete
{
    public class TaskDBService : DBService
    {
        public IEnumerable<TaskDBModel> GetTasks(long locationId)
        {
            return GetWithRetries(connection => connection.Table<TaskDBModel>().Where(x => x.LocationId == locationId).ToList());
        }

        public void SaveTasks(IEnumerable<TaskDBModel> tasks, long locationId)
        {
            ExecWithRetries(connection =>
            {
                var data = connection.Table<TaskDBModel>().Where(x => x.LocationId == locationId);
                foreach (var item in data)
                {
                    connection.Delete(item);
                }

                // Tasks are inserted exactly as given. LocationId is not set here, so GetTasks
                // finds them only if the caller has already set it.
                connection.InsertAll(tasks);
            });
        }
    }
}

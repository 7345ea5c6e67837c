/*
 * Keeps the local node table as a full snapshot: reads return every row, and a save clears the
 * table and then inserts the given nodes.
 */
using Common.DB.Abstract;
using RealTime.DB.Models;
using SQLite;
using System.Collections.Generic;
using System.Linq;

namespace RealTime.DB.Concrete
{
    public class NodeDBService : DBService
    {
        public IEnumerable<NodeDBModel> GetNodes()
        {
            return GetWithRetries(connection => connection.Table<NodeDBModel>().ToList());
        }

        public void SaveNodes(IEnumerable<NodeDBModel> nodes)
        {
            ExecWithRetries(connection =>
            {
                // Every existing row goes first, so nodes missing from the new set disappear.
                connection.DeleteAll<NodeDBModel>();

                connection.InsertAll(nodes);
            });
        }
    }
}

/*
 * SQLite row for the Node table, holding an auto-incremented id, an optional parent id, the owning
 * location id, a name and a location flag.
 */
using SQLite;

namespace RealTime.DB.Models
{
    [Table("Node")]
    public class NodeDBModel
    {
        [PrimaryKey]
        [AutoIncrement]
        public long Id { get; set; }
        public long? ParentId { get; set; }
        public long LocationId { get; set; }
        public string Name { get; set; }
        public bool IsLocation { get; set; }
    }
}

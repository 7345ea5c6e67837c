/*
 * Maps the Location table, with one row per location id.
 */
using SQLite;

namespace Common.DB.Models
{
    [Table("Location")]
    public class LocationDBModel
    {
        [PrimaryKey]
        public long Id { get; set; }

        public string Name { get; set; }
    }
}

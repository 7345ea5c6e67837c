/*
 * SQLite row for one metric a user has configured, stored in the "Metric" table. It resolves its
 * display color from the stored value or from its type's default.
 */
using RealTime.Enums;
using RealTime.Infrastructure.Extensions;
using SQLite;

namespace RealTime.DB.Models
{
    [Table("Metric")]
    public class MetricDBModel
    {
        /// <summary>
        /// Ids are assigned by SQLite on insert.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public long UserId { get; set; }
        /// <summary>
        /// Nullable, so a row can exist locally without this id.
        /// </summary>
        public long? ServerId { get; set; }
        public MetricType Type { get; set; }
        public int SequenceNumber { get; set; }
        /// <summary>
        /// Null means "use the type's default"; GetColorValue applies that rule.
        /// </summary>
        public uint? Color { get; set; }
        public bool Visible { get; set; }

        /// <summary>
        /// A null Color gives Type.GetDefaultColor(). Otherwise the stored uint is turned into a
        /// color by Xamarin.Forms.Color.FromUint.
        /// </summary>
        public Xamarin.Forms.Color GetColorValue()
        {
            return Color == null ? Type.GetDefaultColor() : Xamarin.Forms.Color.FromUint(Color.Value);
        }
    }
}

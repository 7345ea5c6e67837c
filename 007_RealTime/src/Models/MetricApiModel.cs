/*
 * Transport shape for a user's metric settings. It is mostly nullable ids, order and color plus a
 * visibility flag, and it mirrors the fields kept in MetricDBModel.
 */
namespace RealTime.Api.Models
{
    public class MetricApiModel
    {
        public long? GridMetadataId { get; set; }
        public long? UserMetricId { get; set; }
        public long? SequenceNumber { get; set; }
        /// <summary>
        /// Nullable long here, whereas MetricDBModel stores color as a nullable uint.
        /// </summary>
        public long? Color { get; set; }
        public string UserMetricName { get; set; }
        public bool Visible { get; set; }
    }
}

/*
 * One metric card for the wearable: id, name and a color held as an unsigned integer, plus title
 * and value text pairs for actual, forecast and delta.
 */
using RealTime.Infrastructure.Metrics;

namespace RealTime.Wearable.Models
{
    public class MetricModel
    {
        #region Properties

        public int Id { get; set; }
        public string Name { get; set; }
        public uint Color { get; set; }

        public string ActualTitle { get; set; }
        public string ActualValue { get; set; }

        public string ForecastTitle { get; set; }
        public string ForecastValue { get; set; }

        public string DeltaTitle { get; set; }
        public string DeltaValue { get; set; }

        #endregion
    }
}

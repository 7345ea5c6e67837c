/*
 * A contract for one metric reading: a start time plus actual and forecast decimal values.
 */
using System;

namespace RealTime.Infrastructure.Metrics
{
    public interface IMetricValue
    {
        DateTime StartDateTime { get; set; }

        decimal ActualValue { get; set; }

        decimal ForecastValue { get; set; }
    }
}

/*
 * Holds the actual and forecast values of a metric for a span starting at StartDateTime.
 */
using System;

namespace RealTime.Infrastructure.Metrics
{
	public class MetricValue : IMetricValue
	{
		public DateTime StartDateTime { get; set; }
		public decimal ActualValue { get; set; }
		public decimal ForecastValue { get; set; }
	}
}

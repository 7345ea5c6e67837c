/*
 * A contract holding a day's actual net sales, which may be null.
 */
using System;

namespace RealTime.Infrastructure.Metrics.DayMetrics
{
	public interface IDayMetricsStorage
	{
		Nullable<double> ActualNetSales { get; set; }
	}
}

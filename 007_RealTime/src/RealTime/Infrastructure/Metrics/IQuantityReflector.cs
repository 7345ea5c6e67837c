/*
 * A contract that reads one metric's value from a statistics object, or null.
 */
using System;

namespace RealTime.Infrastructure.Metrics
{
	public interface IQuantityReflector<in T>
	{
		Nullable<decimal> Reflect(T statistics, Enums.MetricType metric);
	}
}

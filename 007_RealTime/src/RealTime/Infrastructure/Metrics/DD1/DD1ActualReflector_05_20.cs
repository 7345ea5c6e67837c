/*
 * Overrides three cases of DD1ActualReflector_05_30 so that they return the cumulative column
 * directly, without passing it through GetValue.
 */
using System;

using RealTime.DB.Models;
using RealTime.Enums;

namespace RealTime.Infrastructure.Metrics
{
	public class DD1ActualReflector_05_20 : DD1ActualReflector_05_30
	{
		public override decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
		{
			if (dbStatistics == null)
				throw new ArgumentNullException(nameof(dbStatistics));

			switch (metric)
			{
				case MetricType.PercentVarianceSales:
					return dbStatistics.CumulativeSales;
				case MetricType.CheckAverage:
					return dbStatistics.CumulativeSales;
				case MetricType.PercentVarianceGuests:
					return dbStatistics.CumulativeGuests;
				default:
					// Every other metric, Sales included, still goes through the base mapping and
					// its virtual GetValue hook.
					return base.Reflect(dbStatistics, metric); 
			}
		}
	}
}

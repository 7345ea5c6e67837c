/*
 * Extends the forecast reflector with scheduled headcounts and a clocked-in count. It makes every
 * GetValue call in the inherited switch pass through ConvertToCorpCurrency, using a flag fixed at
 * construction.
 */
using System;
using RealTime.DB.Models;
using RealTime.Enums;
using RealTime.Infrastructure.Extensions;

namespace RealTime.Infrastructure.Metrics
{
	public class DD2ForecastReflector_07_00 : DD2ForecastReflector
	{
		/// <summary>
		/// Set once in the constructor and read by both GetValue overloads; it defaults to false
		/// when no argument is given.
		/// </summary>
		private readonly bool _isCurrencyConversionEnabled;

		public DD2ForecastReflector_07_00(bool isCurrencyConversionEnabled = false)
		{
			_isCurrencyConversionEnabled = isCurrencyConversionEnabled;
		}

		public override decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
		{
			if (dbStatistics == null)
			{
				throw new ArgumentNullException(nameof(dbStatistics));
			}

			switch (metric)
			{
				case MetricType.FohNumber:
				{
					return (decimal)dbStatistics.FohNumberSch;
				}

				case MetricType.BohNumber:
				{
					return (decimal)dbStatistics.BohNumberSch;
				}

				case MetricType.MgmtNumber:
				{
					return (decimal)dbStatistics.MgmtNumberSch;
				}

				case MetricType.EmployeesClocked:
				{
					// The null check must come before the (long) unwrap, which throws on a null
					// value; a missing count therefore returns null instead.
					if (dbStatistics.TotalClockedInSchNumber == null)
					{
						return null;
					}
					return (decimal)(long)dbStatistics.TotalClockedInSchNumber;
				}

				// Routed through the parent's Sales case, so the result is
				// GetValue(ForecastedSales), which dispatches to this class's converting override.
				case MetricType.ActualNetSales:
				{
					return base.Reflect(dbStatistics, MetricType.Sales);
				}

				default:
				{
					return base.Reflect(dbStatistics, metric);
				}
			}
		}

		protected override long GetValue(StatisticDBModel model, long value)
		{
			return model
				.ConvertToCorpCurrency(_isCurrencyConversionEnabled, value);
		}

		protected override double GetValue(StatisticDBModel model, double value)
		{
			return model
				.ConvertToCorpCurrency(_isCurrencyConversionEnabled, value);
		}
	}
}

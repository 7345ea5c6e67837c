/*
 * Maps a MetricType onto the Cumulative* columns of a StatisticDBModel row. The actual, forecast
 * or scheduled, and variance forms of a metric share one column. Sales and labor columns pass
 * through the protected virtual GetValue overloads, which return the value unchanged here but let
 * a subclass adjust it using the whole row. Hours, check, guest and headcount columns bypass that
 * hook. DD1ActualReflector_05_20 derives from this class and replaces three of its cases.
 */
using System;

using RealTime.DB.Models;
using RealTime.Enums;

namespace RealTime.Infrastructure.Metrics
{
	public class DD1ActualReflector_05_30 : IQuantityReflector<StatisticDBModel>
	{
		public virtual decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
		{
			if (dbStatistics == null)
				throw new ArgumentNullException(nameof(dbStatistics));

			switch (metric)
			{
				// Overload resolution picks the long or double GetValue from the column's
				// compile-time type, and the result widens back to decimal?.
				case MetricType.Sales:
					return GetValue(dbStatistics, dbStatistics.CumulativeSales);
				case MetricType.ForecastedSales:
					return GetValue(dbStatistics, dbStatistics.CumulativeSales);
				case MetricType.VarSales:
					return GetValue(dbStatistics, dbStatistics.CumulativeSales);
				case MetricType.Checks:
					return dbStatistics.CumulativeChecks;
				case MetricType.ForecastedChecks:
					return dbStatistics.CumulativeChecks;
				case MetricType.VarChecks:
					return dbStatistics.CumulativeChecks;
				case MetricType.Guests:
					return dbStatistics.CumulativeGuests;
				case MetricType.ForecastedGuests:
					return dbStatistics.CumulativeGuests;
				case MetricType.VarGuests:
					return dbStatistics.CumulativeGuests;
				case MetricType.ActLab:
					return GetValue(dbStatistics, dbStatistics.CumulativeActLab);
				case MetricType.SchLab:
					return GetValue(dbStatistics, dbStatistics.CumulativeActLab);
				case MetricType.VarLab:
					return GetValue(dbStatistics, dbStatistics.CumulativeActLab);
				case MetricType.FohActLab:
					return (decimal) GetValue(dbStatistics, dbStatistics.CumulativeFohActLab);
				case MetricType.FohSchLab:
					return (decimal) GetValue(dbStatistics, dbStatistics.CumulativeFohActLab);
				case MetricType.VarFohLab:
					return (decimal) GetValue(dbStatistics, dbStatistics.CumulativeFohActLab);
				case MetricType.BohActLab:
					return (decimal) GetValue(dbStatistics, dbStatistics.CumulativeBohActLab);
				case MetricType.BohSchLab:
					return (decimal) GetValue(dbStatistics, dbStatistics.CumulativeBohActLab);
				case MetricType.VarBohLab:
					return (decimal) GetValue(dbStatistics, dbStatistics.CumulativeBohActLab);
				// Hours are read directly, so a GetValue override never changes them.
				case MetricType.ActHrs:
					return (decimal) dbStatistics.CumulativeActHrs;
				case MetricType.SchHrs:
					return (decimal) dbStatistics.CumulativeActHrs;
				case MetricType.VarHrs:
					return (decimal) dbStatistics.CumulativeActHrs;
				case MetricType.FohActHrs:
					return (decimal) dbStatistics.CumulativeFohActHrs;
				case MetricType.FohSchHrs:
					return (decimal) dbStatistics.CumulativeFohActHrs;
				case MetricType.VarFohHrs:
					return (decimal) dbStatistics.CumulativeFohActHrs;
				case MetricType.BohActHrs:
					return (decimal) dbStatistics.CumulativeBohActHrs;
				case MetricType.BohSchHrs:
					return (decimal) dbStatistics.CumulativeBohActHrs;
				case MetricType.VarBohHrs:
					return (decimal) dbStatistics.CumulativeBohActHrs;
				// Headcount columns have no Cumulative counterpart here and are returned as
				// stored.
				case MetricType.FohNumber:
					return dbStatistics.FohNumber;
				case MetricType.BohNumber:
					return dbStatistics.BohNumber;
				case MetricType.MgmtNumber:
					return dbStatistics.MgmtNumber;
				case MetricType.ActLaborPercent:
					return GetValue(dbStatistics, dbStatistics.CumulativeActLab);
				case MetricType.ActFohPercent:
					return (decimal) GetValue(dbStatistics, dbStatistics.CumulativeFohActLab);
				case MetricType.ActBohPercent:
					return (decimal) GetValue(dbStatistics, dbStatistics.CumulativeBohActLab);
				case MetricType.SalesPer:
					return GetValue(dbStatistics, dbStatistics.CumulativeSales);
				// The per-span earned-hours metrics read the non-cumulative Sales column, while
				// the cumulative ones below read CumulativeSales. Both groups return a sales
				// amount, and this method itself computes no hours.
				case MetricType.EarnedHrs:
				case MetricType.FohEarnedHrs:
				case MetricType.BohEarnedHrs:
				case MetricType.VarEarnedHrs:
				case MetricType.VarFohEarnedHrs:
				case MetricType.VarBohEarnedHrs:
					return GetValue(dbStatistics, dbStatistics.Sales);
				case MetricType.CumulativeEarnedHrs:
				case MetricType.CumulativeFohEarnedHrs:
				case MetricType.CumulativeBohEarnedHrs:
				case MetricType.CumulativeVarEarnedHrs:
				case MetricType.CumulativeVarFohEarnedHrs:
				case MetricType.CumulativeVarBohEarnedHrs:
					return GetValue(dbStatistics, dbStatistics.CumulativeSales);
				case MetricType.PercentVarianceSales:
					return GetValue(dbStatistics, dbStatistics.CumulativeSales);
				case MetricType.CheckAverage:
					return GetValue(dbStatistics, dbStatistics.CumulativeSales);
				case MetricType.PercentVarianceGuests:
					return dbStatistics.CumulativeGuests;
				case MetricType.EmployeesClocked:
					return dbStatistics.FohNumber;
				case MetricType.PerPersonAverage:
					return GetValue(dbStatistics, dbStatistics.CumulativeSales);
				// Any metric not listed returns 0, not null, so a formatter that checks for null
				// sees a defined zero.
				default:
					return default(decimal);
			}
		}

		/// <summary>
		/// An identity hook for the long-typed sales and labor columns. The model argument is
		/// unused here but is passed so that an override can adjust value from other fields of the
		/// row. Reflect calls the hook virtually, so an override changes every case routed through
		/// it.
		/// </summary>
		protected virtual long GetValue(StatisticDBModel model, long value)
		{
			return value;
		}

		/// <summary>
		/// The double-typed counterpart of the hook above, which also returns value unchanged.
		/// </summary>
		protected virtual double GetValue(StatisticDBModel model, double value)
		{
			return value;
		}
	}
}

/*
 * Maps a MetricType onto one column of a StatisticDBModel row and returns that stored figure as
 * decimal?. The actual, forecast or scheduled, and variance forms of a metric all read the same
 * actual column. Percent and average metrics read their base column too, so callers get raw actual
 * quantities and do any derivation themselves.
 */
using System;

using RealTime.DB.Models;
using RealTime.Enums;

namespace RealTime.Infrastructure.Metrics
{
	public class DD1ActualReflector : IQuantityReflector<StatisticDBModel>
	{
		public virtual decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
		{
			// A null row is rejected up front, because every case below dereferences it.
			if (dbStatistics == null)
				throw new ArgumentNullException(nameof(dbStatistics));

			switch (metric)
			{
				case MetricType.Sales:
					return dbStatistics.Sales;
				case MetricType.ForecastedSales:
					return dbStatistics.Sales;
				case MetricType.VarSales:
					return dbStatistics.Sales;
				case MetricType.Checks:
					return dbStatistics.Checks;
				case MetricType.ForecastedChecks:
					return dbStatistics.Checks;
				case MetricType.VarChecks:
					return dbStatistics.Checks;
				case MetricType.Guests:
					return dbStatistics.Guests;
				case MetricType.ForecastedGuests:
					return dbStatistics.Guests;
				case MetricType.VarGuests:
					return dbStatistics.Guests;
				case MetricType.ActLab:
					return dbStatistics.ActLab;
				case MetricType.SchLab:
					return dbStatistics.ActLab;
				case MetricType.VarLab:
					return dbStatistics.ActLab;
				// The Foh and Boh labor and hours columns are cast explicitly so that they fit the
				// decimal? return type.
				case MetricType.FohActLab:
					return (decimal) dbStatistics.FohActLab;
				case MetricType.FohSchLab:
					return (decimal) dbStatistics.FohActLab;
				case MetricType.VarFohLab:
					return (decimal) dbStatistics.FohActLab;
				case MetricType.BohActLab:
					return (decimal) dbStatistics.BohActLab;
				case MetricType.BohSchLab:
					return (decimal) dbStatistics.BohActLab;
				case MetricType.VarBohLab:
					return (decimal) dbStatistics.BohActLab;
				case MetricType.ActHrs:
					return (decimal) dbStatistics.ActHrs;
				case MetricType.SchHrs:
					return (decimal) dbStatistics.ActHrs;
				case MetricType.VarHrs:
					return (decimal) dbStatistics.ActHrs;
				case MetricType.FohActHrs:
					return (decimal) dbStatistics.FohActHrs;
				case MetricType.FohSchHrs:
					return (decimal) dbStatistics.FohActHrs;
				case MetricType.VarFohHrs:
					return (decimal) dbStatistics.FohActHrs;
				case MetricType.BohActHrs:
					return (decimal) dbStatistics.BohActHrs;
				case MetricType.BohSchHrs:
					return (decimal) dbStatistics.BohActHrs;
				case MetricType.VarBohHrs:
					return (decimal) dbStatistics.BohActHrs;
				case MetricType.FohNumber:
					return dbStatistics.FohNumber;
				case MetricType.BohNumber:
					return dbStatistics.BohNumber;
				case MetricType.MgmtNumber:
					return dbStatistics.MgmtNumber;
				// No division happens here, so a percent metric yields the labor amount itself:
				// with ActLab at 450, ActLaborPercent returns 450.
				case MetricType.ActLaborPercent:
					return dbStatistics.ActLab;
				case MetricType.ActFohPercent:
					return (decimal) dbStatistics.FohActLab;
				case MetricType.ActBohPercent:
					return (decimal) dbStatistics.BohActLab;
				case MetricType.SalesPer:
					return dbStatistics.Sales;
				case MetricType.PercentVarianceSales:
					return dbStatistics.Sales;
				case MetricType.CheckAverage:
					return dbStatistics.Sales;
				case MetricType.PercentVarianceGuests:
					return dbStatistics.Guests;
				// EmployeesClocked reuses the FOH headcount column.
				case MetricType.EmployeesClocked:
					return dbStatistics.FohNumber;
				// Unlisted metrics, such as the earned-hours family, give 0 rather than null, so a
				// formatter that checks for null sees a defined zero.
				default:
					return default(decimal);
			}
		}
	}
}

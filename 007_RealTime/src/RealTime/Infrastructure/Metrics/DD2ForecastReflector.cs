/*
 * Serves forecast and schedule figures in place of actuals and variances: within each group, the
 * actual, scheduled and variance metrics all return the same forecasted or scheduled field. Sales
 * and labor fields pass through the virtual GetValue, so a subclass that overrides it, as
 * DD2ForecastReflector_07_00 does, changes these results without touching this switch. Checks,
 * guests and hours are returned as stored. Metrics not listed fall through to
 * DD1ForecastReflector_05_30.Reflect.
 */
using System;

using RealTime.Enums;

using RealTime.DB.Models;

namespace RealTime.Infrastructure.Metrics
{
	public class DD2ForecastReflector : DD1ForecastReflector_05_30
	{
		/// <summary>
		/// Throws on a null model. Every listed case converts a stored value, so a mapped metric
		/// never yields null; unmapped metrics return whatever the base reflector gives.
		/// </summary>
		public override decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
		{
			if (dbStatistics == null)
			{
				throw new ArgumentNullException(nameof(dbStatistics));
			}

			switch (metric)
			{
				// Sales, forecasted sales and sales variance all yield the forecast, so VarSales
				// carries the forecast value itself, not a difference between actual and forecast.
				case MetricType.Sales:
				{
					return (decimal)GetValue(dbStatistics, dbStatistics.ForecastedSales);
				}
				case MetricType.ForecastedSales:
				{
					return (decimal)GetValue(dbStatistics, dbStatistics.ForecastedSales);
				}
				case MetricType.VarSales:
				{
					return (decimal)GetValue(dbStatistics, dbStatistics.ForecastedSales);
				}

				// Checks and guests are counts and skip GetValue, so any currency conversion a
				// subclass adds never applies to them.
				case MetricType.Checks:
				{
					return (decimal)dbStatistics.ForecastedChecks;
				}
				case MetricType.ForecastedChecks:
				{
					return (decimal)dbStatistics.ForecastedChecks;
				}
				case MetricType.VarChecks:
				{
					return (decimal)dbStatistics.ForecastedChecks;
				}

				case MetricType.Guests:
				{
					return (decimal)dbStatistics.ForecastedGuests;
				}
				case MetricType.ForecastedGuests:
				{
					return (decimal)dbStatistics.ForecastedGuests;
				}
				case MetricType.VarGuests:
				{
					return (decimal)dbStatistics.ForecastedGuests;
				}

				// Labor goes through GetValue. Under DD2ForecastReflector_07_00, ActLab, SchLab
				// and VarLab all come back as SchLab passed through ConvertToCorpCurrency with
				// that subclass's flag.
				case MetricType.ActLab:
				{
					return (decimal)GetValue(dbStatistics, dbStatistics.SchLab);
				}
				case MetricType.SchLab:
				{
					return (decimal)GetValue(dbStatistics, dbStatistics.SchLab);
				}
				case MetricType.VarLab:
				{
					return (decimal)GetValue(dbStatistics, dbStatistics.SchLab);
				}

				case MetricType.FohActLab:
				{
					return new decimal(GetValue(dbStatistics, dbStatistics.FohSchLab));
				}
				case MetricType.FohSchLab:
				{
					return new decimal(GetValue(dbStatistics, dbStatistics.FohSchLab));
				}
				case MetricType.VarFohLab:
				{
					return new decimal(GetValue(dbStatistics, dbStatistics.FohSchLab));
				}

				case MetricType.BohActLab:
				{
					return new decimal(GetValue(dbStatistics, dbStatistics.BohSchLab));
				}
				case MetricType.BohSchLab:
				{
					return new decimal(GetValue(dbStatistics, dbStatistics.BohSchLab));
				}
				case MetricType.VarBohLab:
				{
					return new decimal(GetValue(dbStatistics, dbStatistics.BohSchLab));
				}

				// Hours are read directly from the scheduled fields with no GetValue call, so they
				// stay in their stored unit whatever a subclass does to sales and labor values.
				case MetricType.ActHrs:
				{
					return new decimal(dbStatistics.SchHrs);
				}
				case MetricType.SchHrs:
				{
					return new decimal(dbStatistics.SchHrs);
				}
				case MetricType.VarHrs:
				{
					return new decimal(dbStatistics.SchHrs);
				}

				case MetricType.FohActHrs:
				{
					return new decimal(dbStatistics.FohSchHrs);
				}
				case MetricType.FohSchHrs:
				{
					return new decimal(dbStatistics.FohSchHrs);
				}
				case MetricType.VarFohHrs:
				{
					return new decimal(dbStatistics.FohSchHrs);
				}

				case MetricType.BohActHrs:
				{
					return new decimal(dbStatistics.BohSchHrs);
				}
				case MetricType.BohSchHrs:
				{
					return new decimal(dbStatistics.BohSchHrs);
				}
				case MetricType.VarBohHrs:
				{
					return new decimal(dbStatistics.BohSchHrs);
				}

				case MetricType.ActLaborPercent:
				{
					return (decimal)GetValue(dbStatistics, dbStatistics.SchLab);
				}
				case MetricType.ActFohPercent:
				{
					return new decimal(GetValue(dbStatistics, dbStatistics.FohSchLab));
				}
				case MetricType.ActBohPercent:
				{
					return new decimal(GetValue(dbStatistics, dbStatistics.BohSchLab));
				}
				case MetricType.SalesPer:
				{
					return new decimal(dbStatistics.ActHrs);
				}

				case MetricType.CumulativeEarnedHrs:
				case MetricType.CumulativeFohEarnedHrs:
				case MetricType.CumulativeBohEarnedHrs:
				case MetricType.CumulativeVarEarnedHrs:
				case MetricType.CumulativeVarFohEarnedHrs:
				case MetricType.CumulativeVarBohEarnedHrs:
				case MetricType.PercentVarianceSales:
				{
					return (decimal)GetValue(dbStatistics, dbStatistics.ForecastedSales);
				}
				case MetricType.CheckAverage:
				{
					return (decimal)dbStatistics.Checks;
				}
				case MetricType.PercentVarianceGuests:
				{
					return (decimal)dbStatistics.ForecastedGuests;
				}
				case MetricType.PerPersonAverage:
				{
					return (decimal)dbStatistics.Guests;
				}

				// Anything not matched above is answered by DD1ForecastReflector_05_30, so a
				// metric added there but not here keeps the parent's behavior.
				default:
				{
					return base.Reflect(dbStatistics, metric);
				}
			}
		}
	}
}

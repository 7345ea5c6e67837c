/*
 * Maps a metric to a forecast quantity read from a statistics row, and is the base of the forecast
 * reflectors. Reflect groups each actual, scheduled and variance metric with one forecast field,
 * so Sales, ForecastedSales and VarSales all yield cumulative forecasted sales. Sales and labor
 * amounts pass through the virtual GetValue hooks, which return the value unchanged here and which
 * DD1ForecastReflector_07_00 overrides to convert currency; counts and hours are read directly.
 */
using System;

using RealTime.DB.Models;
using RealTime.Enums;

namespace RealTime.Infrastructure.Metrics
{
    public class DD1ForecastReflector_05_30 : IQuantityReflector<StatisticDBModel>
    {
        public virtual decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
        {
            // Throws before any field is read; each subclass repeats the same check before its own
            // switch.
            if (dbStatistics == null)
                throw new ArgumentNullException("dbStatistics");

            switch (metric)
            {
                case MetricType.Sales:
                case MetricType.ForecastedSales:
                case MetricType.VarSales: 
                    return (decimal?)GetValue(dbStatistics, dbStatistics.CumulativeForecastedSales);
                case MetricType.Checks:
                case MetricType.ForecastedChecks:
                case MetricType.VarChecks: 
                    return (decimal?)dbStatistics.CumulativeForecastedChecks;
                case MetricType.Guests:
                case MetricType.ForecastedGuests:
                case MetricType.VarGuests: 
                    return (decimal?)dbStatistics.CumulativeForecastedGuests;
                case MetricType.ActLab:
                case MetricType.SchLab:
                case MetricType.VarLab: 
                    return (decimal?)GetValue(dbStatistics, dbStatistics.CumulativeSchLab);
                case MetricType.FohActLab:
                case MetricType.FohSchLab:
                case MetricType.VarFohLab: 
                    return (decimal)GetValue(dbStatistics, dbStatistics.CumulativeFohSchLab);
                case MetricType.BohActLab:
                case MetricType.BohSchLab:
                case MetricType.VarBohLab: 
                    return (decimal)GetValue(dbStatistics, dbStatistics.CumulativeBohSchLab);
                case MetricType.ActHrs:
                case MetricType.SchHrs:
                case MetricType.VarHrs: 
                    // When the source field is a double, this explicit cast throws
                    // OverflowException for NaN, infinity or a value beyond decimal's range.
                    return (decimal)dbStatistics.CumulativeSchHrs;
                case MetricType.FohActHrs:
                case MetricType.FohSchHrs:
                case MetricType.VarFohHrs: 
                    return (decimal)dbStatistics.CumulativeFohSchHrs;
                case MetricType.BohActHrs:
                case MetricType.BohSchHrs:
                case MetricType.VarBohHrs: 
                    return (decimal)dbStatistics.CumulativeBohSchHrs;

                case MetricType.FohNumber:
                    // Turns the period's scheduled hours, not the cumulative ones, into a number
                    // by multiplying by four: FohSchHrs 10 gives 40.
                    return (decimal?)(dbStatistics.FohSchHrs * 4d);
                case MetricType.BohNumber:
                    return (decimal?)(dbStatistics.BohSchHrs * 4d);
                case MetricType.MgmtNumber:
                    // Scheduled hours not counted as Boh or Foh, times four: SchHrs 30, BohSchHrs
                    // 8 and FohSchHrs 10 give (30 - 18) * 4 = 48.
                    return (decimal?)((dbStatistics.SchHrs - (dbStatistics.BohSchHrs + dbStatistics.FohSchHrs)) * 4);

                // The percent metrics return only the labor amount, the same field and conversion
                // as the ActLab group.
                case MetricType.ActLaborPercent:
                    return (decimal?)GetValue(dbStatistics, dbStatistics.CumulativeSchLab);
                case MetricType.ActFohPercent:
                    return (decimal)GetValue(dbStatistics, dbStatistics.CumulativeFohSchLab);
                case MetricType.ActBohPercent:
                    return (decimal)GetValue(dbStatistics, dbStatistics.CumulativeBohSchLab);
                                
                case MetricType.SalesPer:
                    return (decimal)dbStatistics.CumulativeActHrs;

				case MetricType.EarnedHrs:
                case MetricType.FohEarnedHrs:
                case MetricType.BohEarnedHrs:
                case MetricType.VarEarnedHrs:
                case MetricType.VarFohEarnedHrs:
                case MetricType.VarBohEarnedHrs:
					// The per-period earned-hour metrics all return the period's forecasted sales,
					// while the cumulative group below returns cumulative forecasted sales.
					return (decimal?)GetValue(dbStatistics, dbStatistics.ForecastedSales);

				case MetricType.CumulativeEarnedHrs:
                case MetricType.CumulativeFohEarnedHrs:
                case MetricType.CumulativeBohEarnedHrs:
				case MetricType.CumulativeVarEarnedHrs:
				case MetricType.CumulativeVarFohEarnedHrs:
				case MetricType.CumulativeVarBohEarnedHrs:
					return (decimal?)GetValue(dbStatistics, dbStatistics.CumulativeForecastedSales);				
				
                case MetricType.PercentVarianceSales:
                    return (decimal?)GetValue(dbStatistics, dbStatistics.CumulativeForecastedSales);

                case MetricType.CheckAverage:
                    return (decimal?)dbStatistics.CumulativeChecks;

                case MetricType.PercentVarianceGuests:
                    return (decimal?)dbStatistics.CumulativeForecastedGuests;

                case MetricType.EmployeesClocked:
                    return (decimal?)dbStatistics.BohNumber;

                case MetricType.PerPersonAverage:
                    return (decimal?)dbStatistics.CumulativeGuests;

                default:
                    // Any metric without a case, including one added to MetricType later, yields
                    // zero rather than null, so callers cannot tell an unmapped metric from a real
                    // zero.
                    return default(decimal);
            }
        }

        /// <summary>
        /// Identity hook for money values; it takes the whole row so an override can use it, as
        /// DD1ForecastReflector_07_00 does for corporate currency. Reflect calls it through virtual
        /// dispatch, so an override changes the amounts this switch returns on subclass instances.
        /// </summary>
        protected virtual long GetValue(StatisticDBModel model, long value)
        {
            return value;
        }

        /// <summary>
        /// Double counterpart of the long hook; overload resolution picks one by the field's type.
        /// </summary>
        protected virtual double GetValue(StatisticDBModel model, double value)
        {
            return value;
        }
    }
}

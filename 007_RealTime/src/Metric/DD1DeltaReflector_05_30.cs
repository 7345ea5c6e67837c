/*
 * Builds delta values from the cumulative fields of one statistics record. It gives ratios of
 * cumulative actual to forecast or scheduled figures, differences for the Var metrics, and
 * earned-hours fields passed through as they are. Monetary differences and averages go through the
 * protected GetValue hooks, which return their input here. DD1DeltaReflector_07_00 overrides those
 * hooks to convert into corporate currency, and DD1DeltaReflector_05_20 overrides Reflect for a
 * few cases and falls back to this one. Unlisted metrics yield zero, not null.
 */
using RealTime.DB.Models;
using RealTime.Enums;
using System;
using Core.Extensions;

namespace RealTime.Infrastructure.Metrics
{
    /// <summary>
    /// Converts orientation DeltaModel datamodel to Labor Delta quantity reflector model depends on metricType parameter.
    /// </summary>
    public class DD1DeltaReflector_05_30 : IQuantityReflector<StatisticDBModel>
    {
        public virtual decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
        {
            // The record must not be null; the derived reflectors check it again before their own
            // cases.
            if (dbStatistics == null)
            {
                throw new ArgumentNullException(nameof(dbStatistics));
            }

            switch (metric)
            {
                case MetricType.Sales:
                    // Both sales metrics return the same cumulative ratio: 2200 sold against 2000
                    // forecast gives 1.1. Ratios skip GetValue, so an overridden hook cannot
                    // change them.
                    return (decimal?)dbStatistics.CumulativeSales.DivideSafe(dbStatistics.CumulativeForecastedSales);
                case MetricType.ForecastedSales:
                    return (decimal?)dbStatistics.CumulativeSales.DivideSafe(dbStatistics.CumulativeForecastedSales);
                case MetricType.VarSales:
                    // The difference is taken first and then passed to GetValue, whose overload
                    // follows the type of the difference; with the inputs above, the hook receives
                    // 200.
                    return (decimal?)GetValue(dbStatistics, dbStatistics.CumulativeSales - dbStatistics.CumulativeForecastedSales);
                case MetricType.Checks:
                    return (decimal?)(dbStatistics.CumulativeChecks.DivideSafe(dbStatistics.CumulativeForecastedChecks));
                case MetricType.ForecastedChecks:
                    return (decimal?)(dbStatistics.CumulativeChecks.DivideSafe(dbStatistics.CumulativeForecastedChecks));
                case MetricType.VarChecks:
                    // Check and guest differences skip GetValue and are returned unconverted.
                    return dbStatistics.CumulativeChecks - dbStatistics.CumulativeForecastedChecks;
                case MetricType.Guests:
                    return (decimal?)dbStatistics.CumulativeGuests.DivideSafe(dbStatistics.CumulativeForecastedGuests);
                case MetricType.ForecastedGuests:
                    return (decimal?)dbStatistics.CumulativeGuests.DivideSafe(dbStatistics.CumulativeForecastedGuests);
                case MetricType.VarGuests:
                    return dbStatistics.CumulativeGuests - dbStatistics.CumulativeForecastedGuests;
                case MetricType.ActLab:
                    return (decimal?)dbStatistics.CumulativeActLab.DivideSafe(dbStatistics.CumulativeSchLab);
                case MetricType.SchLab:
                    return (decimal?)dbStatistics.CumulativeActLab.DivideSafe(dbStatistics.CumulativeSchLab);
                case MetricType.VarLab:
                    return (decimal?)GetValue(dbStatistics, dbStatistics.CumulativeActLab - dbStatistics.CumulativeSchLab);
                case MetricType.FohActLab:
                    return (decimal?)dbStatistics.CumulativeFohActLab.DivideSafe(dbStatistics.CumulativeFohSchLab);
                case MetricType.FohSchLab:
                    return (decimal?)dbStatistics.CumulativeFohActLab.DivideSafe(dbStatistics.CumulativeFohSchLab);
                case MetricType.VarFohLab:
                    // new decimal(double) throws OverflowException if the difference returned by
                    // the hook is NaN, infinite or outside the decimal range.
                    return new decimal(GetValue(dbStatistics, dbStatistics.CumulativeFohActLab - dbStatistics.CumulativeFohSchLab));
                case MetricType.BohActLab:
                    return (decimal?)dbStatistics.CumulativeBohActLab.DivideSafe(dbStatistics.CumulativeBohSchLab);
                case MetricType.BohSchLab:
                    return (decimal?)dbStatistics.CumulativeBohActLab.DivideSafe(dbStatistics.CumulativeBohSchLab);
                case MetricType.VarBohLab:
                    return new decimal(GetValue(dbStatistics, dbStatistics.CumulativeBohActLab - dbStatistics.CumulativeBohSchLab));
                case MetricType.ActHrs:
                    return (decimal?)dbStatistics.CumulativeActHrs.DivideSafe(dbStatistics.CumulativeSchHrs);
                case MetricType.SchHrs:
                    return (decimal?)dbStatistics.CumulativeActHrs.DivideSafe(dbStatistics.CumulativeSchHrs);
                case MetricType.VarHrs:
                    // Hour differences are not passed through GetValue.
                    return new decimal(dbStatistics.CumulativeActHrs - dbStatistics.CumulativeSchHrs);
                case MetricType.FohActHrs:
                    return (decimal?)dbStatistics.CumulativeFohActHrs.DivideSafe(dbStatistics.CumulativeFohSchHrs);
                case MetricType.FohSchHrs:
                    return (decimal?)dbStatistics.CumulativeFohActHrs.DivideSafe(dbStatistics.CumulativeFohSchHrs);
                case MetricType.VarFohHrs:
                    return new decimal(dbStatistics.CumulativeFohActHrs - dbStatistics.CumulativeFohSchHrs);
                case MetricType.BohActHrs:
                    return (decimal?)dbStatistics.CumulativeBohActHrs.DivideSafe(dbStatistics.CumulativeBohSchHrs);
                case MetricType.BohSchHrs:
                    return (decimal?)dbStatistics.CumulativeBohActHrs.DivideSafe(dbStatistics.CumulativeBohSchHrs);
                case MetricType.VarBohHrs:
                    return new decimal(dbStatistics.CumulativeBohActHrs - dbStatistics.CumulativeBohSchHrs);
                case MetricType.FohNumber:
                    // The headcount cases use current scheduled hours times four, not cumulative
                    // ones: a BohNumber of 20 with 4 scheduled BOH hours gives 20 - 16 = 4.
                    return new decimal(dbStatistics.FohNumber - dbStatistics.FohSchHrs * 4d);
                case MetricType.BohNumber:
                    return new decimal(dbStatistics.BohNumber - dbStatistics.BohSchHrs * 4d);
                case MetricType.MgmtNumber:
                    // Management scheduled hours are derived as total minus BOH minus FOH before
                    // the same scaling by four.
                    return new decimal(dbStatistics.MgmtNumber - (dbStatistics.SchHrs -
                        (dbStatistics.BohSchHrs + dbStatistics.FohSchHrs)) * 4d);
                case MetricType.ActLaborPercent:
                    // The percent cases divide cumulative labor by cumulative sales, with GetValue
                    // on neither side.
                    return (decimal?)dbStatistics.CumulativeActLab.DivideSafe(dbStatistics.CumulativeSales);
                case MetricType.ActFohPercent:
                    return (decimal?)dbStatistics.CumulativeFohActLab.DivideSafe((double)dbStatistics.CumulativeSales);
                case MetricType.ActBohPercent:
                    return (decimal?)dbStatistics.CumulativeBohActLab.DivideSafe((double)dbStatistics.CumulativeSales);
                case MetricType.SalesPer:
                    // Only the sales numerator goes through GetValue before it is divided by
                    // cumulative actual hours; with 2000 sales, 50 hours and identity hooks, the
                    // result is 40.
                    return (decimal?)GetValue(dbStatistics, (double)dbStatistics.CumulativeSales).DivideSafe(dbStatistics.CumulativeActHrs);
                case MetricType.EarnedHrs:
                    // The earned-hours metrics copy the stored field, current or cumulative as
                    // named, with no division or subtraction.
                    return new decimal(dbStatistics.EarnedHrs);
                case MetricType.FohEarnedHrs:
                    return new decimal(dbStatistics.FohEarnedHrs);
                case MetricType.BohEarnedHrs:
                    return new decimal(dbStatistics.BohEarnedHrs);
                case MetricType.VarEarnedHrs:
                    return new decimal(dbStatistics.VarEarnedHrs);
                case MetricType.VarFohEarnedHrs:
                    return new decimal(dbStatistics.VarFohEarnedHrs);
                case MetricType.VarBohEarnedHrs:
                    return new decimal(dbStatistics.VarBohEarnedHrs);
                case MetricType.CumulativeEarnedHrs:
                    return new decimal(dbStatistics.CumulativeEarnedHrs);
                case MetricType.CumulativeFohEarnedHrs:
                    return new decimal(dbStatistics.CumulativeFohEarnedHrs);
                case MetricType.CumulativeBohEarnedHrs:
                    return new decimal(dbStatistics.CumulativeBohEarnedHrs);
                case MetricType.CumulativeVarEarnedHrs:
                    return new decimal(dbStatistics.CumulativeVarEarnedHrs);
                case MetricType.CumulativeVarFohEarnedHrs:
                    return new decimal(dbStatistics.CumulativeVarFohEarnedHrs);
                case MetricType.CumulativeVarBohEarnedHrs:
                    return new decimal(dbStatistics.CumulativeVarBohEarnedHrs);
                case MetricType.PercentVarianceSales:
                    return (decimal?)dbStatistics.CumulativeSales.DivideSafe(dbStatistics.CumulativeForecastedSales);
                case MetricType.CheckAverage:
                    // Cumulative sales pass through GetValue before being divided by cumulative
                    // checks; PerPersonAverage below does the same with cumulative guests.
                    return (decimal?)GetValue(dbStatistics, dbStatistics.CumulativeSales).DivideSafe(dbStatistics.CumulativeChecks);
                case MetricType.PercentVarianceGuests:
                    return (decimal?)dbStatistics.CumulativeGuests.DivideSafe(dbStatistics.CumulativeForecastedGuests);
                case MetricType.EmployeesClocked:
                    // The clocked count is the sum of the BOH and FOH numbers, leaving out
                    // MgmtNumber.
                    return dbStatistics.BohNumber + dbStatistics.FohNumber;
                case MetricType.PerPersonAverage:
                    return (decimal?)GetValue(dbStatistics, dbStatistics.CumulativeSales).DivideSafe(dbStatistics.CumulativeGuests);
                default:
                    // Any metric not listed returns zero.
                    return new decimal();
            }
        }

        /// <summary>
        /// Identity hook for whole-number amounts; a subclass may override it to transform monetary
        /// values before they are returned or divided.
        /// </summary>
        protected virtual long GetValue(StatisticDBModel model, long value)
        {
            return value;
        }

        /// <summary>
        /// Identity hook for floating-point amounts; which overload a case reaches depends on the
        /// compile-time type of the value passed.
        /// </summary>
        protected virtual double GetValue(StatisticDBModel model, double value)
        {
            return value;
        }
    }
}

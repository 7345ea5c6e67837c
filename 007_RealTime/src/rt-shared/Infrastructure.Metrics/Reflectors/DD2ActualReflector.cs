/*
 * Maps a metric to an actual quantity from a statistics row: each actual, scheduled and variance
 * metric in a group returns the actual field, so SchLab and VarLab yield ActLab just as ActLab
 * does. Money fields go through the inherited GetValue hook, which DD2ActualReflector_07_00
 * overrides for currency conversion, while checks, guests and hours are read directly. Metrics
 * without a case here, such as the head counts, EmployeesClocked and the per-period earned hours,
 * fall through to DD1ActualReflector_05_30.
 */
using System;

using RealTime.DB.Models;
using RealTime.Enums;

namespace RealTime.Infrastructure.Metrics
{
    public class DD2ActualReflector : DD1ActualReflector_05_30
    {
        public override decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
        {
            if (dbStatistics == null)
                throw new ArgumentNullException("dbStatistics");

            switch (metric)
            {
                case MetricType.Sales:
                case MetricType.ForecastedSales:
                case MetricType.VarSales: 
                    return (decimal?)GetValue(dbStatistics, dbStatistics.Sales);
                case MetricType.Checks:
                case MetricType.ForecastedChecks:
                case MetricType.VarChecks: 
                    return (decimal?)dbStatistics.Checks;
                case MetricType.Guests:
                case MetricType.ForecastedGuests:
                case MetricType.VarGuests: 
                    return (decimal?)dbStatistics.Guests;
                case MetricType.ActLab:
                case MetricType.SchLab:
                case MetricType.VarLab: 
                    return (decimal?)GetValue(dbStatistics, dbStatistics.ActLab);
                case MetricType.FohActLab:
                case MetricType.FohSchLab:
                case MetricType.VarFohLab: 
                    return (decimal)GetValue(dbStatistics, dbStatistics.FohActLab);
                case MetricType.BohActLab:
                case MetricType.BohSchLab:
                case MetricType.VarBohLab: 
                    return (decimal)GetValue(dbStatistics, dbStatistics.BohActLab);
                case MetricType.ActHrs:
                case MetricType.SchHrs:
                case MetricType.VarHrs: 
                    return (decimal)dbStatistics.ActHrs;
                case MetricType.FohActHrs:
                case MetricType.FohSchHrs:
                case MetricType.VarFohHrs: 
                    return (decimal)dbStatistics.FohActHrs;
                case MetricType.BohActHrs:
                case MetricType.BohSchHrs:
                case MetricType.VarBohHrs: 
                    return (decimal)dbStatistics.BohActHrs;
                
                // The percent metrics return the labor amount alone, the same value as the ActLab
                // group; DD2DeltaReflector divides it by sales for these metrics.
                case MetricType.ActLaborPercent:
                    return (decimal?)GetValue(dbStatistics, dbStatistics.ActLab);
                case MetricType.ActFohPercent:
                    return (decimal)GetValue(dbStatistics, dbStatistics.FohActLab);
                case MetricType.ActBohPercent:
                    return (decimal)GetValue(dbStatistics, dbStatistics.BohActLab);
                
                case MetricType.SalesPer:
                    return (decimal?)GetValue(dbStatistics, dbStatistics.Sales);

				case MetricType.CumulativeEarnedHrs:
				case MetricType.CumulativeFohEarnedHrs:
				case MetricType.CumulativeBohEarnedHrs:
				case MetricType.CumulativeVarEarnedHrs:
				case MetricType.CumulativeVarFohEarnedHrs:
				case MetricType.CumulativeVarBohEarnedHrs:		
					// Every cumulative earned-hours metric returns actual sales, converted in the
					// same way as Sales.
					return (decimal?)GetValue(dbStatistics, dbStatistics.Sales);				
                
                case MetricType.PercentVarianceSales:
                    return (decimal?)GetValue(dbStatistics, dbStatistics.Sales);

                case MetricType.CheckAverage:
                    // CheckAverage and PerPersonAverage return sales only; DD2DeltaReflector
                    // divides sales by checks and by guests for these.
                    return (decimal?)GetValue(dbStatistics, dbStatistics.Sales);

                case MetricType.PercentVarianceGuests:
                    return (decimal?)dbStatistics.Guests;

                case MetricType.PerPersonAverage:
                    return (decimal?)GetValue(dbStatistics, dbStatistics.Sales);

                default:
                    // DD2ActualReflector_07_00 also reaches this switch through base.Reflect, so
                    // its overridden GetValue applies to the money cases above.
                    return base.Reflect(dbStatistics, metric);
            }
        }
    }
}

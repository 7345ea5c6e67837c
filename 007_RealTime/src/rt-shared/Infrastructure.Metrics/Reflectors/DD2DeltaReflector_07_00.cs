/*
 * Delta reflector that adds the actual-minus-scheduled head counts and clocked-in count, maps
 * ActualNetSales to the Sales ratio case, and converts money values to corporate currency when the
 * constructor flag is set.
 */
using System;

using RealTime.DB.Models;
using RealTime.Enums;
using RealTime.Infrastructure.Extensions;

namespace RealTime.Infrastructure.Metrics
{
    public class DD2DeltaReflector_07_00 : DD2DeltaReflector
    {
        private readonly bool _isCurrencyConversionEnabled;

        public DD2DeltaReflector_07_00(bool isCurrencyConversionEnabled = false)
		{
			_isCurrencyConversionEnabled = isCurrencyConversionEnabled;
		}

        public override decimal? Reflect(StatisticDBModel dbStatistics, MetricType metric)
        {
            if (dbStatistics == null)
                throw new ArgumentNullException("dbStatistics");

            switch (metric)
            {
                case MetricType.FohNumber:
                    // Actual minus scheduled: FohNumber 5 and FohNumberSch 4 give 1, and a count
                    // below schedule gives a negative result.
                    return (decimal)(dbStatistics.FohNumber - dbStatistics.FohNumberSch);

                case MetricType.BohNumber:
                    return (decimal)(dbStatistics.BohNumber - dbStatistics.BohNumberSch);

                case MetricType.MgmtNumber:
                    return (decimal)(dbStatistics.MgmtNumber - dbStatistics.MgmtNumberSch);

                case MetricType.EmployeesClocked:
                    var employeesClocked = dbStatistics.TotalClockedInNumber;
                    var employeesClockedSch = dbStatistics.TotalClockedInSchNumber;
                    // Either count missing makes the whole delta null rather than treating it as
                    // zero; TotalClockedInNumber 12 and TotalClockedInSchNumber 10 give 2.
                    if (employeesClocked == null || employeesClockedSch == null)
                    {
                        return null;
                    }

                    return (decimal)(employeesClocked.Value - employeesClockedSch.Value);

                case MetricType.ActualNetSales:
                    // Re-enters DD2DeltaReflector with Sales, whose case returns the DivideSafe
                    // ratio of sales to forecasted sales, not a converted amount.
                    return base.Reflect(dbStatistics, MetricType.Sales);

                default:
                    return base.Reflect(dbStatistics, metric);
            }
        }

        /// <summary>
        /// Because these overrides are virtual, the GetValue calls in DD2DeltaReflector, such as
        /// those for VarSales, VarLab, SalesPer and the averages, get converted amounts.
        /// </summary>
        protected override long GetValue(StatisticDBModel model, long value)
        {
            return model.ConvertToCorpCurrency(_isCurrencyConversionEnabled, value);
        }

        protected override double GetValue(StatisticDBModel model, double value)
        {
            return model.ConvertToCorpCurrency(_isCurrencyConversionEnabled, value);
        }
    }
}

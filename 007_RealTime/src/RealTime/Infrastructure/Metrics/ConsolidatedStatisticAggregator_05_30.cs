/*
 * Combines a set of per-location statistic rows into one "all locations" row. Counts, sales,
 * labor, hours and earned-hours fields are summed across rows. Each cumulative variance is then
 * taken as actual minus forecast or scheduled from those totals, and labor percentages and sales
 * per hour are computed from the totals too. Sales, labor and earned-hours values pass through
 * overridable GetValue hooks before summing, while checks, guests, hours and headcounts are summed
 * as stored. Null or empty input yields a row with only the location fields set.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Extensions;
using Newtonsoft.Json;
using RealTime.DB.Models;

namespace RealTime.Infrastructure.Metrics
{
    /// <summary>
    /// Aggregate and both GetValue overloads are virtual, so a derived aggregator can change the
    /// whole roll-up or only how individual row values feed the sums.
    /// </summary>
    public class ConsolidatedStatisticAggregator_05_30 : IAggregator<StatisticDBModel>
    {
        public virtual StatisticDBModel Aggregate(IEnumerable<StatisticDBModel> source)
        {
            // LocationId 0 marks the consolidated row; the same object is returned for null or
            // empty input, so callers get a non-null model either way.
            StatisticDBModel model = new StatisticDBModel { LocationId = 0, LocationName = MobileResources.AllLocations };
            // The null-conditional check treats a null source and a source with no elements alike.
            if (source?.Any() != true)
            {
                return model;
            }

            // The compiler picks the long or double GetValue overload from each field's static
            // type; by default both return the value unchanged.
            model.Sales = source.Sum(x => GetValue(x, x.Sales));
            model.CumulativeSales = source.Sum(x => GetValue(x, x.CumulativeSales));
            model.ForecastedSales = source.Sum(x => GetValue(x, x.ForecastedSales));
            model.CumulativeForecastedSales = source.Sum(x => GetValue(x, x.CumulativeForecastedSales));
            // Variances come from summed totals, e.g. actual 500 + 300 against forecast 450 + 400
            // gives 800 − 850 = −50.
            model.CumulativeVarSales = model.CumulativeSales - model.CumulativeForecastedSales;

            // These fields skip GetValue, so overriding the hooks does not affect checks, guests,
            // hours or headcounts.
            model.Checks = source.Sum(x => x.Checks);
            model.CumulativeChecks = source.Sum(x => x.CumulativeChecks);
            model.ForecastedChecks = source.Sum(x => x.ForecastedChecks);
            model.CumulativeForecastedChecks = source.Sum(x => x.CumulativeForecastedChecks);
            model.CumulativeVarChecks = model.CumulativeChecks - model.CumulativeForecastedChecks;

            model.Guests = source.Sum(x => x.Guests);
            model.CumulativeGuests = source.Sum(x => x.CumulativeGuests);
            model.ForecastedGuests = source.Sum(x => x.ForecastedGuests);
            model.CumulativeForecastedGuests = source.Sum(x => x.CumulativeForecastedGuests);
            model.CumulativeVarGuests = model.CumulativeGuests - model.CumulativeForecastedGuests;

            model.CumulativeActLab = source.Sum(x => GetValue(x, x.CumulativeActLab));
            model.CumulativeSchLab = source.Sum(x => GetValue(x, x.CumulativeSchLab));
            model.CumulativeVarLab = model.CumulativeActLab - model.CumulativeSchLab;
            model.CumulativeFohActLab = source.Sum(x => GetValue(x, x.CumulativeFohActLab));
            model.CumulativeFohSchLab = source.Sum(x => GetValue(x, x.CumulativeFohSchLab));
            model.CumulativeVarFohLab = model.CumulativeFohActLab - model.CumulativeFohSchLab;
            model.CumulativeBohActLab = source.Sum(x => GetValue(x, x.CumulativeBohActLab));
            model.CumulativeBohSchLab = source.Sum(x => GetValue(x, x.CumulativeBohSchLab));
            model.CumulativeVarBohLab = model.CumulativeBohActLab - model.CumulativeBohSchLab;

            model.CumulativeActHrs = source.Sum(x => x.CumulativeActHrs);
            model.CumulativeSchHrs = source.Sum(x => x.CumulativeSchHrs);
            model.CumulativeVarHrs = model.CumulativeActHrs - model.CumulativeSchHrs;
            model.CumulativeFohActHrs = source.Sum(x => x.CumulativeFohActHrs);
            model.CumulativeFohSchHrs = source.Sum(x => x.CumulativeFohSchHrs);
            model.CumulativeVarFohHrs = model.CumulativeFohActHrs - model.CumulativeFohSchHrs;
            model.CumulativeBohActHrs = source.Sum(x => x.CumulativeBohActHrs);
            model.CumulativeBohSchHrs = source.Sum(x => x.CumulativeBohSchHrs);
            model.CumulativeVarBohHrs = model.CumulativeBohActHrs - model.CumulativeBohSchHrs;

            model.FohNumber = source.Sum(x => x.FohNumber);
            model.BohNumber = source.Sum(x => x.BohNumber);
            model.MgmtNumber = source.Sum(x => x.MgmtNumber);

            // Ratios use consolidated totals, so they are weighted by sales: labor 100 on 1000 and
            // 50 on 4000 gives 150 / 5000 = 0.03, not the mean of 0.1 and 0.0125.
            var actPercent = model.CumulativeActLab.DivideSafe(model.CumulativeSales);
            var fohPercent = model.CumulativeFohActLab.DivideSafe((double)model.CumulativeSales, 0.001);
            var bohPercent = model.CumulativeBohActLab.DivideSafe((double)model.CumulativeSales, 0.001);
            var sales = ((double)model.CumulativeSales).DivideSafe(model.CumulativeActHrs, 0.001);

            // DivideSafe yields a nullable result, and a missing ratio stays null here instead of
            // becoming 0.
            model.ActLaborPercent = actPercent.HasValue ? (double?)actPercent.Value : null;
            model.ActFohPercent = fohPercent.HasValue ? (double?)fohPercent.Value : null;
            model.ActBohPercent = bohPercent.HasValue ? (double?)bohPercent.Value : null;
            model.SalesPer = sales.HasValue ? (double?)sales.Value : null;

            // Earned-hours variances are summed row by row rather than recomputed from totals as
            // the cumulative variances above are.
            model.EarnedHrs = source.Sum(x => GetValue(x, x.EarnedHrs));
            model.FohEarnedHrs = source.Sum(x => GetValue(x, x.FohEarnedHrs));
            model.BohEarnedHrs = source.Sum(x => GetValue(x, x.BohEarnedHrs));
            model.VarEarnedHrs = source.Sum(x => GetValue(x, x.VarEarnedHrs));
            model.VarFohEarnedHrs = source.Sum(x => GetValue(x, x.VarFohEarnedHrs));
            model.VarBohEarnedHrs = source.Sum(x => GetValue(x, x.VarBohEarnedHrs));

            model.CumulativeEarnedHrs = source.Sum(x => GetValue(x, x.CumulativeEarnedHrs));
            model.CumulativeFohEarnedHrs = source.Sum(x => GetValue(x, x.CumulativeFohEarnedHrs));
            model.CumulativeBohEarnedHrs = source.Sum(x => GetValue(x, x.CumulativeBohEarnedHrs));
            model.CumulativeVarEarnedHrs = source.Sum(x => GetValue(x, x.CumulativeVarEarnedHrs));
            model.CumulativeVarFohEarnedHrs = source.Sum(x => GetValue(x, x.CumulativeVarFohEarnedHrs));
            model.CumulativeVarBohEarnedHrs = source.Sum(x => GetValue(x, x.CumulativeVarBohEarnedHrs));

            // Only front- and back-of-house counts are added; MgmtNumber is not included.
            model.EmployeesClockedIn = model.FohNumber + model.BohNumber;
            return model;
        }

        /// <summary>
        /// Per-row hook for long fields; an override can return a different value for a given row,
        /// such as 0 to leave it out of every sum that uses this hook.
        /// </summary>
        protected virtual long GetValue(StatisticDBModel model, long value)
        {
            return value;
        }

        protected virtual double GetValue(StatisticDBModel model, double value)
        {
            return value;
        }
    }
}

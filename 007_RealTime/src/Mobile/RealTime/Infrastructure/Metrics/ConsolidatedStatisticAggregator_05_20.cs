/*
 * Builds an all-locations statistic row from the cumulative fields of per-location rows. Each
 * item's Cumulative* value is added to the matching plain field of a fresh model, and the new
 * running total is also copied into the model's Cumulative* field. As a result, both field sets
 * hold the same sums. The item's own plain sales, checks, guests, labor and hours fields are never
 * read. Ratios are derived from the cumulative totals, while headcounts are summed from the plain
 * FohNumber, BohNumber and MgmtNumber. A null source leaves every total at zero before the ratios
 * are computed.
 */
using System.Collections.Generic;
using Core.Extensions;
using RealTime.DB.Models;

namespace RealTime.Infrastructure.Metrics
{
    public class ConsolidatedStatisticAggregator_05_20 : IAggregator<StatisticDBModel>
    {
        public StatisticDBModel Aggregate(IEnumerable<StatisticDBModel> source)
        {
            var aggregatedModel = new StatisticDBModel
            {
                LocationId = 0,
                LocationName = MobileResources.AllLocations
            };
            if (source != null)
            {
                foreach (var item in source)
                {
                    // The compound assignment yields the updated Sales value, which is then stored
                    // in CumulativeSales. For example, items with cumulative sales of 100 and 250
                    // leave Sales and CumulativeSales at 100 after the first pass and at 350 after
                    // the second. Every line down to the hours fields follows this same pattern.
                    aggregatedModel.CumulativeSales = aggregatedModel.Sales += item.CumulativeSales;
                    aggregatedModel.CumulativeForecastedSales = aggregatedModel.ForecastedSales += item.CumulativeForecastedSales;
                    aggregatedModel.CumulativeVarSales = aggregatedModel.VarSales += item.CumulativeVarSales;
                    aggregatedModel.CumulativeChecks = aggregatedModel.Checks += item.CumulativeChecks;
                    aggregatedModel.CumulativeForecastedChecks = aggregatedModel.ForecastedChecks += item.CumulativeForecastedChecks;
                    aggregatedModel.CumulativeVarChecks = aggregatedModel.VarChecks += item.CumulativeVarChecks;
                    aggregatedModel.CumulativeGuests = aggregatedModel.Guests += item.CumulativeGuests;
                    aggregatedModel.CumulativeForecastedGuests = aggregatedModel.ForecastedGuests += item.CumulativeForecastedGuests;
                    aggregatedModel.CumulativeVarGuests = aggregatedModel.VarGuests += item.CumulativeVarGuests;
                    aggregatedModel.CumulativeActLab = aggregatedModel.ActLab += item.CumulativeActLab;
                    aggregatedModel.CumulativeSchLab = aggregatedModel.SchLab += item.CumulativeSchLab;
                    aggregatedModel.CumulativeVarLab = aggregatedModel.VarLab += item.CumulativeVarLab;
                    aggregatedModel.CumulativeFohActLab = aggregatedModel.FohActLab += item.CumulativeFohActLab;
                    aggregatedModel.CumulativeFohSchLab = aggregatedModel.FohSchLab += item.CumulativeFohSchLab;
                    aggregatedModel.CumulativeVarFohLab = aggregatedModel.VarFohLab += item.CumulativeVarFohLab;
                    aggregatedModel.CumulativeBohActLab = aggregatedModel.BohActLab += item.CumulativeBohActLab;
                    aggregatedModel.CumulativeBohSchLab = aggregatedModel.BohSchLab += item.CumulativeBohSchLab;
                    aggregatedModel.CumulativeVarBohLab = aggregatedModel.VarBohLab += item.CumulativeVarBohLab;
                    aggregatedModel.CumulativeActHrs = aggregatedModel.ActHrs += item.CumulativeActHrs;
                    aggregatedModel.CumulativeSchHrs = aggregatedModel.SchHrs += item.CumulativeSchHrs;
                    aggregatedModel.CumulativeVarHrs = aggregatedModel.VarHrs += item.CumulativeVarHrs;
                    aggregatedModel.CumulativeFohActHrs = aggregatedModel.FohActHrs += item.CumulativeFohActHrs;
                    aggregatedModel.CumulativeFohSchHrs = aggregatedModel.FohSchHrs += item.CumulativeFohSchHrs;
                    aggregatedModel.CumulativeVarFohHrs = aggregatedModel.VarFohHrs += item.CumulativeVarFohHrs;
                    aggregatedModel.CumulativeBohActHrs = aggregatedModel.BohActHrs += item.CumulativeBohActHrs;
                    aggregatedModel.CumulativeBohSchHrs = aggregatedModel.BohSchHrs += item.CumulativeBohSchHrs;
                    aggregatedModel.CumulativeVarBohHrs = aggregatedModel.VarBohHrs += item.CumulativeVarBohHrs;
                    // The headcounts have no cumulative counterpart here: the plain per-item
                    // numbers are summed, and the model's cumulative fields are left untouched.
                    aggregatedModel.FohNumber += item.FohNumber;
                    aggregatedModel.BohNumber += item.BohNumber;
                    aggregatedModel.MgmtNumber += item.MgmtNumber;
                }
            }

            // The cumulative totals equal the plain totals filled in above, so these ratios match
            // what the plain fields would give. They are still true ratios of summed values, not
            // averages of per-location ratios.
            var actLabor = aggregatedModel.CumulativeActLab.DivideSafe(aggregatedModel.CumulativeSales);
            var actFoh = aggregatedModel.CumulativeFohActLab.DivideSafe((double)aggregatedModel.CumulativeSales, .001);
            var actBoh = aggregatedModel.CumulativeBohActLab.DivideSafe((double)aggregatedModel.CumulativeSales, .001);
            var salesPer = ((double)aggregatedModel.CumulativeSales).DivideSafe(aggregatedModel.CumulativeActHrs, .001);

            aggregatedModel.ActLaborPercent = (double?)actLabor;
            aggregatedModel.ActFohPercent = (double?)actFoh;
            aggregatedModel.ActBohPercent = (double?)actBoh;
            aggregatedModel.SalesPer = (double?)salesPer;
            // The clocked-in count adds the three headcounts summed in the loop.
            aggregatedModel.EmployeesClockedIn = aggregatedModel.FohNumber + aggregatedModel.BohNumber + aggregatedModel.MgmtNumber;
            return aggregatedModel;
        }
    }
}

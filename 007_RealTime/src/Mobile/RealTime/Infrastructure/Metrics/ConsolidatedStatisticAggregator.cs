/*
 * Combines per-location statistic rows into one consolidated row with LocationId 0 and the
 * all-locations name. Every additive sales, checks, guests, labor, hours and headcount field of
 * each item is summed into a fresh model. The ratio fields are then recomputed from those totals,
 * because percentages from different locations cannot simply be added. A null source skips the
 * loop, so the ratios are computed from an all-zero model.
 */
using System.Collections.Generic;
using Core.Extensions;
using RealTime.DB.Models;

namespace RealTime.Infrastructure.Metrics
{
    public class ConsolidatedStatisticAggregator : IAggregator<StatisticDBModel>
    {
        public StatisticDBModel Aggregate(IEnumerable<StatisticDBModel> source)
        {
            // LocationId 0 together with the all-locations name marks this row as the consolidated
            // one, not a real location.
            var aggregatedModel = new StatisticDBModel
            {
                LocationId = 0,
                LocationName = MobileResources.AllLocations,
            };
            // With a null source every total stays zero and the code still falls through to the
            // ratio step below.
            if (source != null)
            {
                foreach (var item in source)
                {
                    // Each field is summed independently, so the variance fields are totals of the
                    // per-location variances and are not recomputed as actual minus scheduled.
                    aggregatedModel.Sales += item.Sales;
                    aggregatedModel.ForecastedSales += item.ForecastedSales;
                    aggregatedModel.VarSales += item.VarSales;
                    aggregatedModel.Checks += item.Checks;
                    aggregatedModel.ForecastedChecks += item.ForecastedChecks;
                    aggregatedModel.VarChecks += item.VarChecks;
                    aggregatedModel.Guests += item.Guests;
                    aggregatedModel.ForecastedGuests += item.ForecastedGuests;
                    aggregatedModel.VarGuests += item.VarGuests;
                    aggregatedModel.ActLab += item.ActLab;
                    aggregatedModel.SchLab += item.SchLab;
                    aggregatedModel.VarLab += item.VarLab;
                    aggregatedModel.FohActLab += item.FohActLab;
                    aggregatedModel.FohSchLab += item.FohSchLab;
                    aggregatedModel.VarFohLab += item.VarFohLab;
                    aggregatedModel.BohActLab += item.BohActLab;
                    aggregatedModel.BohSchLab += item.BohSchLab;
                    aggregatedModel.VarBohLab += item.VarBohLab;
                    aggregatedModel.ActHrs += item.ActHrs;
                    aggregatedModel.SchHrs += item.SchHrs;
                    aggregatedModel.VarHrs += item.VarHrs;
                    aggregatedModel.FohActHrs += item.FohActHrs;
                    aggregatedModel.FohSchHrs += item.FohSchHrs;
                    aggregatedModel.VarFohHrs += item.VarFohHrs;
                    aggregatedModel.BohActHrs += item.BohActHrs;
                    aggregatedModel.BohSchHrs += item.BohSchHrs;
                    aggregatedModel.VarBohHrs += item.VarBohHrs;
                    aggregatedModel.FohNumber += item.FohNumber;
                    aggregatedModel.BohNumber += item.BohNumber;
                    aggregatedModel.MgmtNumber += item.MgmtNumber;
                }
            }

            // The ratios come from the summed totals, not from the per-location ratios. For
            // example, labor of 100 on sales of 1000 plus labor of 300 on sales of 500 gives
            // 400/1500 ≈ 0.267, not the 0.35 average of 0.1 and 0.6.
            var actLabor = aggregatedModel.ActLab.DivideSafe(aggregatedModel.Sales);
            var actFoh = aggregatedModel.FohActLab.DivideSafe((double)aggregatedModel.Sales, .001);
            var actBoh = aggregatedModel.BohActLab.DivideSafe((double)aggregatedModel.Sales, .001);
            var salesPer = ((double)aggregatedModel.Sales).DivideSafe(aggregatedModel.ActHrs, .001);

            aggregatedModel.ActLaborPercent = (double?)actLabor;
            aggregatedModel.ActFohPercent = (double?)actFoh;
            aggregatedModel.ActBohPercent = (double?)actBoh;
            aggregatedModel.SalesPer = (double?)salesPer;
            // The clocked-in count is the sum of the three aggregated headcounts.
            aggregatedModel.EmployeesClockedIn = aggregatedModel.FohNumber + aggregatedModel.BohNumber + aggregatedModel.MgmtNumber;
            return aggregatedModel;
        }
    }
}

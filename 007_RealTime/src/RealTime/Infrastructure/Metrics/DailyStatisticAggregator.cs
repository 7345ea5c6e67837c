/*
 * Combines per-period statistics into one model for the day. Sales, checks, guests, labor and
 * hours are summed, headcounts are taken from one item chosen by MostRecentStatisticComparer, and
 * the ratios are derived from the summed totals. The source is copied into a list once, so it is
 * enumerated only once.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Extensions;
using RealTime.DB.Models;

namespace RealTime.Infrastructure.Metrics
{
    public class DailyStatisticAggregator : IAggregator<StatisticDBModel>
    {
        public StatisticDBModel Aggregate(IEnumerable<StatisticDBModel> source)
        {
            var model = new StatisticDBModel();
            var list = source.ToList();

            // An empty source returns a model with default values and no ratios computed, which
            // also keeps MinElement from running on an empty list.
            if (!list.Any())
            {
                return model;
            }

            foreach (var item in list)
            {
                model.Sales += item.Sales;
                model.ForecastedSales += item.ForecastedSales;
                model.VarSales += item.VarSales;

                model.Checks += item.Checks;
                model.ForecastedChecks += item.ForecastedChecks;
                model.VarChecks += item.VarChecks;

                model.Guests += item.Guests;
                model.ForecastedGuests += item.ForecastedGuests;
                model.VarGuests += item.VarGuests;

                model.ActLab += item.ActLab;
                model.SchLab += item.SchLab;
                model.VarLab += item.VarLab;
                model.FohActLab += item.FohActLab;
                model.FohSchLab += item.FohSchLab;
                model.VarFohLab += item.VarFohLab;
                model.BohActLab += item.BohActLab;
                model.BohSchLab += item.BohSchLab;
                model.VarBohLab += item.VarBohLab;

                model.ActHrs += item.ActHrs;
                model.SchHrs += item.SchHrs;
                model.VarHrs += item.VarHrs;
                model.FohActHrs += item.FohActHrs;
                model.FohSchHrs += item.FohSchHrs;
                model.VarFohHrs += item.VarFohHrs;
                model.BohActHrs += item.BohActHrs;
                model.BohSchHrs += item.BohSchHrs;
                model.VarBohHrs += item.VarBohHrs;
            }

            // Headcounts are not summed; they are copied from the element that the comparer ranks
            // lowest.
            var lastItem = list.MinElement(new MostRecentStatisticComparer());
            model.FohNumber = lastItem.FohNumber;
            model.BohNumber = lastItem.BohNumber;
            model.MgmtNumber = lastItem.MgmtNumber;

            // Ratios divide the summed totals, so each item is weighted by its size rather than
            // per-item percentages being averaged; SalesPer divides sales by actual hours.
            var actPercent = model.ActLab.DivideSafe(model.Sales);
            var fohPercent = model.FohActLab.DivideSafe((double)model.Sales, 0.001);
            var bohPercent = model.BohActLab.DivideSafe((double)model.Sales, 0.001);
            var sales = ((double)model.Sales).DivideSafe(model.ActHrs, 0.001);

            // A DivideSafe result without a value leaves the matching field null.
            model.ActLaborPercent = actPercent.HasValue ? (double?)actPercent.Value : null;
            model.ActFohPercent = fohPercent.HasValue ? (double?)fohPercent.Value : null;
            model.ActBohPercent = bohPercent.HasValue ? (double?)bohPercent.Value : null;
            model.SalesPer = sales.HasValue ? (double?)sales.Value : null;
            // Adds the selected item's three headcounts, so FohNumber 5, BohNumber 3 and
            // MgmtNumber 2 give 10.
            model.EmployeesClockedIn = lastItem.FohNumber + lastItem.BohNumber + lastItem.MgmtNumber;

            return model;
        }
    }
}

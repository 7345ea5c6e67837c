/*
 * Collapses a day's per-interval statistics rows into one summary row. It first picks a current
 * row: the row for the server's current date and hour, or else the minimum under a replaceable
 * comparer. Most totals and headcounts are copied from that row's own cumulative fields, while
 * front and back labour and hours are summed over the rows up to it. Variances and ratios are then
 * derived from those results. The chosen row stays in a protected property so the 07_00 subclass
 * can read more fields from it after calling the base method.
 */
using Core.Extensions;
using RealTime.DB.Models;
using RealTime.Infrastructure.Metrics;
using System.Collections.Generic;
using System.Linq;
namespace RealTime.Infrastructure.Metrics
{
    public class DailyStatisticAggregator_05_30 : IAggregator<StatisticDBModel>
    {
        /// <summary>
        /// Overwritten by each call that has rows; it reflects only the latest call on this
        /// instance.
        /// </summary>
        protected StatisticDBModel MostRecentItem { get; set; }

        /// <summary>
        /// A new comparer object is built on every read; the subclass overrides this to change how
        /// the fallback row is picked.
        /// </summary>
        protected virtual IComparer<StatisticDBModel> Comparer { get { return new MostRecentStatisticComparer(); } }

        public virtual StatisticDBModel Aggregate( IEnumerable<StatisticDBModel> source )
        {
            StatisticDBModel aggregated = new StatisticDBModel();
            // For null or empty input a default model is returned and MostRecentItem keeps
            // whatever an earlier call left in it.
            if( source == null || !source.Any() )
                return aggregated;

            // Only the whole hour is compared, so a row starting at 05:30 matches any time between
            // 5:00 and 5:59 on the server's current date.
            MostRecentItem = source.FirstOrDefault( x => x.DataDate == AppSettings.Instance.CurrentDateTimeFromServer.Date && x.StartTime.Hours == AppSettings.Instance.CurrentDateTimeFromServer.Hour );
            if( MostRecentItem != null )
            {
                // Sorts by date and start time and keeps the rows before the current one, dropping
                // any later rows; with rows at 9, 10, 11 and 12 and a current hour of 11, the list
                // becomes 9 and 10, and 11 is appended next.
                var ordered = source.OrderBy( x => x.DataDate ).ThenBy( x => x.StartTime ).TakeWhile( x => x != MostRecentItem ).ToList();
                ordered.Add( MostRecentItem );
                source = ordered;
            }

            if( MostRecentItem == null )
            {
                // With no row for the current hour, the comparer's minimum is used and source
                // stays unfiltered, so the sums below cover every row passed in.
                MostRecentItem = source.MinElement( this.Comparer );
            }

            aggregated.Sales = MostRecentItem.Sales;
            // Totals are copied from the chosen row's own cumulative fields rather than summed
            // over source.
            aggregated.CumulativeSales = MostRecentItem.CumulativeSales;

            aggregated.ForecastedSales = MostRecentItem.ForecastedSales;
            aggregated.CumulativeForecastedSales = MostRecentItem.CumulativeForecastedSales;

            // Variance is actual minus forecast, so 1200 sales against 1000 forecast gives 200.
            aggregated.CumulativeVarSales = aggregated.CumulativeSales - aggregated.CumulativeForecastedSales;

            aggregated.Checks = MostRecentItem.Checks;
            aggregated.CumulativeChecks = MostRecentItem.CumulativeChecks;

            aggregated.ForecastedChecks = MostRecentItem.ForecastedChecks;
            aggregated.CumulativeForecastedChecks = MostRecentItem.CumulativeForecastedChecks;

            aggregated.CumulativeVarChecks = aggregated.CumulativeChecks - aggregated.CumulativeForecastedChecks;

            aggregated.Guests = MostRecentItem.Guests;
            aggregated.CumulativeGuests = MostRecentItem.CumulativeGuests;

            aggregated.ForecastedGuests = MostRecentItem.ForecastedGuests;
            aggregated.CumulativeForecastedGuests = MostRecentItem.CumulativeForecastedGuests;

            aggregated.CumulativeVarGuests = aggregated.CumulativeGuests - aggregated.CumulativeForecastedGuests;

            aggregated.CumulativeActLab = MostRecentItem.CumulativeActLab;
            aggregated.CumulativeSchLab = MostRecentItem.CumulativeSchLab;
            aggregated.CumulativeVarLab = aggregated.CumulativeActLab - aggregated.CumulativeSchLab;


            // Front and back labour are summed over source, which is the trimmed list when the
            // current-hour row was found; with hourly front labour of 50, 60 and 70 the total is
            // 180.
            aggregated.CumulativeFohActLab = source.Sum( x => x.FohActLab );
            aggregated.CumulativeFohSchLab = source.Sum( x => x.FohSchLab );
            aggregated.CumulativeVarFohLab = aggregated.CumulativeFohActLab - aggregated.CumulativeFohSchLab;

            aggregated.CumulativeBohActLab = source.Sum( x => x.BohActLab );
            aggregated.CumulativeBohSchLab = source.Sum( x => x.BohSchLab );
            aggregated.CumulativeVarBohLab = aggregated.CumulativeBohActLab - aggregated.CumulativeBohSchLab;

            aggregated.CumulativeActHrs = MostRecentItem.CumulativeActHrs;
            aggregated.CumulativeSchHrs = MostRecentItem.CumulativeSchHrs;
            aggregated.CumulativeVarHrs = aggregated.CumulativeActHrs - aggregated.CumulativeSchHrs;


            aggregated.CumulativeFohActHrs = source.Sum( x => x.FohActHrs );
            aggregated.CumulativeFohSchHrs = source.Sum( x => x.FohSchHrs );
            aggregated.CumulativeVarFohHrs = aggregated.CumulativeFohActHrs - aggregated.CumulativeFohSchHrs;


            aggregated.CumulativeBohActHrs = source.Sum( x => x.BohActHrs );
            aggregated.CumulativeBohSchHrs = source.Sum( x => x.BohSchHrs );
            aggregated.CumulativeVarBohHrs = aggregated.CumulativeBohActHrs - aggregated.CumulativeBohSchHrs;

            aggregated.FohNumber = MostRecentItem.FohNumber;
            aggregated.BohNumber = MostRecentItem.BohNumber;
            aggregated.MgmtNumber = MostRecentItem.MgmtNumber;

            // These are fractions rather than percentages: 300 labour on 1200 sales gives 0.25,
            // which the delta provider shows as 25.00%, and 1200 sales over 40 actual hours gives
            // 30 sales per hour.
            var actLaborPercent = aggregated.CumulativeActLab.DivideSafe( aggregated.CumulativeSales );
            var actFohPercent = aggregated.CumulativeFohActLab.DivideSafe( ( double )aggregated.CumulativeSales, 0.001 );
            var actBohPercent = aggregated.CumulativeBohActLab.DivideSafe( ( double )aggregated.CumulativeSales, 0.001 );
            var salesPer = ( ( double )aggregated.CumulativeSales ).DivideSafe( aggregated.CumulativeActHrs, 0.001 );

            // Each ratio is cast to nullable double before it is stored on the summary.
            aggregated.ActLaborPercent = ( double? )actLaborPercent;
            aggregated.ActFohPercent = ( double? )actFohPercent;
            aggregated.ActBohPercent = ( double? )actBohPercent;
            aggregated.SalesPer = ( double? )salesPer;


            // Earned hours and their variances are copied from the chosen row rather than summed.
            aggregated.EarnedHrs = MostRecentItem.EarnedHrs;
            aggregated.FohEarnedHrs = MostRecentItem.FohEarnedHrs;
            aggregated.BohEarnedHrs = MostRecentItem.BohEarnedHrs;

            aggregated.VarEarnedHrs = MostRecentItem.VarEarnedHrs;
            aggregated.VarFohEarnedHrs = MostRecentItem.VarFohEarnedHrs;
            aggregated.VarBohEarnedHrs = MostRecentItem.VarBohEarnedHrs;

            aggregated.CumulativeEarnedHrs = MostRecentItem.CumulativeEarnedHrs;
            aggregated.CumulativeFohEarnedHrs = MostRecentItem.CumulativeFohEarnedHrs;
            aggregated.CumulativeBohEarnedHrs = MostRecentItem.CumulativeBohEarnedHrs;

            aggregated.CumulativeVarEarnedHrs = MostRecentItem.CumulativeVarEarnedHrs;
            aggregated.CumulativeVarFohEarnedHrs = MostRecentItem.CumulativeVarFohEarnedHrs;
            aggregated.CumulativeVarBohEarnedHrs = MostRecentItem.CumulativeVarBohEarnedHrs;

            // Counts front and back staff only, so 6 front plus 4 back gives 10; the 07_00
            // subclass replaces this with the row's total clocked-in number.
            aggregated.EmployeesClockedIn = MostRecentItem.FohNumber + MostRecentItem.BohNumber;
            return aggregated;
        }
    }
}

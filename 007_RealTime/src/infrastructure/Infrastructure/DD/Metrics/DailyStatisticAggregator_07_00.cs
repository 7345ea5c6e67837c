/*
 * Reuses the base day summary, with its own comparer for the fallback row, and then copies
 * scheduled headcounts and clocked-in totals from the chosen row, replacing the base class's
 * front-plus-back count.
 */
using RealTime.DB.Models;
using RealTime.Infrastructure.Metrics;
using System.Collections.Generic;
using System.Linq;
namespace RealTime.Infrastructure.Metrics
{
    public class DailyStatisticAggregator_07_00 : DailyStatisticAggregator_05_30
    {
        protected override IComparer<StatisticDBModel> Comparer { get { return new MostRecentStatisticComparer_07_00(); } }

        public override StatisticDBModel Aggregate( IEnumerable<StatisticDBModel> source )
        {
            StatisticDBModel aggregated = base.Aggregate( source );
            // The base method returns early on empty input without choosing a row, so this check
            // keeps a stale or unset MostRecentItem from being read.
            var any = source != null && source.Any();
            if( any )
            {
                aggregated.FohNumberSch = MostRecentItem.FohNumberSch;
                aggregated.BohNumberSch = MostRecentItem.BohNumberSch;
                aggregated.MgmtNumberSch = MostRecentItem.MgmtNumberSch;

                aggregated.TotalClockedInNumber = MostRecentItem.TotalClockedInNumber;
                aggregated.TotalClockedInSchNumber = MostRecentItem.TotalClockedInSchNumber;

                // Takes the row's stored total, which replaces the front-plus-back sum from the
                // base class.
                aggregated.EmployeesClockedIn = MostRecentItem.TotalClockedInNumber;
            }

            return aggregated;
        }
    }
}

/*
 * Reads and rewrites statistic rows for each location and wearable flag through the base class's
 * retry helpers. Saving stamps each row with the location, flag and currency symbol. It then
 * replaces the matching stored rows inside one transaction.
 */
using Common.DB.Abstract;
using RealTime.DB.Models;
using System.Collections.Generic;
using System.Linq;

namespace RealTime.DB.Concrete
{
    public class StatisticDBService : DBService
    {
        public IList<StatisticDBModel> GetStatistics(long locationId, bool forWearable = false)
        {
            return GetWithRetries(connection => connection.Table<StatisticDBModel>().Where(x => x.LocationId == locationId && x.ForWearable == forWearable).ToList());
        }

        public IEnumerable<StatisticDBModel> GetStatisticsForAllLocations()
        {
            return GetWithRetries(connection => connection.Table<StatisticDBModel>().Where(x => !x.ForWearable).ToList());
        }

        public void SaveStatistics(IEnumerable<StatisticDBModel> statistics, long locationId, string currencySymbol, bool forWearable = false)
        {
            // A null or empty symbol falls back to the currency symbol of the app-wide number
            // format.
            if (string.IsNullOrEmpty(currencySymbol))
            {
                currencySymbol = AppSettings.Instance.NumberFormat.CurrencySymbol;
            }

            if (statistics != null)
            {
                foreach (var item in statistics)
                {
                    item.LocationId = locationId;
                    item.ForWearable = forWearable;
                    item.CurrencySymbol = currencySymbol;
                }
            }

            ExecWithRetries(connection =>
            {
                // Groups the deletes and inserts so they are committed as one unit.
                connection.BeginTransaction();

                var items = connection.Table<StatisticDBModel>().Where(x => x.LocationId == locationId && x.ForWearable == forWearable);
                foreach (var item in items)
                {
                    connection.Delete(item);
                }

                // When statistics is null the old rows are still deleted, so the location and flag
                // are left with no rows.
                if (statistics != null)
                {
                    connection.InsertAll(statistics);
                }

                connection.Commit();
            });
        }
    }
}

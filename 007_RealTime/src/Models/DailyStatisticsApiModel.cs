/*
 * Per-location daily figures built on StatisticsApiModel. Almost every numeric field is nullable,
 * so a missing figure stays null rather than reading as zero. Counts such as sales, guests and
 * checks use long; hour values use double.
 */
namespace RealTime.Api.Models
{
    public class DailyStatisticsApiModel : StatisticsApiModel
    {
        public string LocationName { get; set; }
        /// <summary>
        /// Each item has its own symbol alongside the one on DailyStatisticsApiContentMap.
        /// </summary>
        public string CurrencySymbol { get; set; }
        public double? ActualNetSales { get; set; }
        public double? ForecastedNetSales { get; set; }

        public long? RecentSales { get; set; }
        public long? RecentForecastSales { get; set; }
        public long? RecentGuests { get; set; }
        public long? RecentForecastGuests { get; set; }
        public long? RecentChecks { get; set; }
        /// <summary>
        /// Scheduled, earned and variance hours each come as a total plus FOH and BOH parts;
        /// nothing here computes or checks one from the others.
        /// </summary>
        public double? RecentSchHrs { get; set; }
        public double? RecentSchFohHrs { get; set; }
        public double? RecentSchBohHrs { get; set; }
        public double? RecentEarnedHrs { get; set; }
        public double? RecentEarnedFohHrs { get; set; }
        public double? RecentEarnedBohHrs { get; set; }
        public double? RecentVarEarnedHrs { get; set; }
        public double? RecentVarEarnedFohHrs { get; set; }
        public double? RecentVarEarnedBohHrs { get; set; }
        public double? CurrencyRatio { get; set; }
    }
}

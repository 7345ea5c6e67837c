/*
 * SQLite row for the Statistic table, holding one time slot of figures for a location. Rows are
 * keyed by an auto-incremented id and grouped by LocationId and ForWearable; StatisticDBService
 * filters on both and overwrites them when saving. EndTime turns midnight into 24:00, so a slot
 * that ends at midnight still ends after its start. Two properties are marked to stay out of the
 * table.
 */
using SQLite;
using System;

namespace RealTime.DB.Models
{
    [Table("Statistic")]
    public class StatisticDBModel
    {
        /// <summary>
        /// Backing field that lets the EndTime setter rewrite midnight. The setter runs on every
        /// assignment, including when sqlite-net fills rows read back from the table, so stored
        /// values follow the same rule.
        /// </summary>
        private TimeSpan _endTime;

        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        public long LocationId { get; set; }

        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime
        {
            get { return _endTime; }
            // Only Hours and Minutes are checked. For example, 23:00 stays 23:00 but 00:00 becomes
            // 24:00. So do 00:00:30, whose seconds are dropped, and a whole day, whose Hours is 0
            // and which already equals 24 hours.
            set { _endTime = (value.Hours == 0) && (value.Minutes == 0) ? new TimeSpan(24, 0, 0) : value; }
        }

        /// <summary>
        /// A full date and time value, whereas StartTime and EndTime are spans with no date.
        /// </summary>
        public DateTime DataDate { get; set; }

        /// <summary>
        /// Splits a location's rows into two sets. Saving for one value deletes and rewrites only
        /// that set, and the all-locations query returns only rows where this is false.
        /// </summary>
        public bool ForWearable { get; set; }

        public long ForecastedSales { get; set; }
        public long ForecastedGuests { get; set; }
        public long Checks { get; set; }
        public long Guests { get; set; }
        public long ActLab { get; set; }
        public double ActHrs { get; set; }
        public double FohActLab { get; set; }
        public double FohActHrs { get; set; }
        public double BohActLab { get; set; }
        public double BohActHrs { get; set; }
        /// <summary>
        /// Nullable columns such as this one store NULL when the value is absent. The plain numeric
        /// columns default to zero instead.
        /// </summary>
        public double? SalesPer { get; set; }
        public long FohNumber { get; set; }
        public long BohNumber { get; set; }
        public long MgmtNumber { get; set; }
        public long BohNumberSch { get; set; }
        public long FohNumberSch { get; set; }
        public long MgmtNumberSch { get; set; }
        public long VarSales { get; set; }
        public long VarGuests { get; set; }
        public long VarChecks { get; set; }
        public long SchLab { get; set; }
        public double SchHrs { get; set; }
        public double FohSchLab { get; set; }
        public double FohSchHrs { get; set; }
        public double BohSchLab { get; set; }
        public double BohSchHrs { get; set; }
        public long VarLab { get; set; }
        public double VarHrs { get; set; }
        public double VarFohLab { get; set; }
        public double VarFohHrs { get; set; }
        public double VarBohLab { get; set; }
        public double VarBohHrs { get; set; }
        public long Sales { get; set; }
        public long ForecastedChecks { get; set; }
        public double? ActLaborPercent { get; set; }
        public double? ActFohPercent { get; set; }
        public double? ActBohPercent { get; set; }
        public double EarnedHrs { get; set; }
        public double FohEarnedHrs { get; set; }
        public double BohEarnedHrs { get; set; }
        public double VarEarnedHrs { get; set; }
        public double VarFohEarnedHrs { get; set; }
        public double VarBohEarnedHrs { get; set; }
        public double CumulativeEarnedHrs { get; set; }
        public double CumulativeVarEarnedHrs { get; set; }
        public double CumulativeFohEarnedHrs { get; set; }
        public double CumulativeVarFohEarnedHrs { get; set; }
        public double CumulativeBohEarnedHrs { get; set; }
        public double CumulativeVarBohEarnedHrs { get; set; }
        public long CumulativeSales { get; set; }
        public long CumulativeForecastedSales { get; set; }
        public long CumulativeVarSales { get; set; }
        public long CumulativeChecks { get; set; }
        public long CumulativeForecastedChecks { get; set; }
        public long CumulativeVarChecks { get; set; }
        public long CumulativeGuests { get; set; }
        public long CumulativeForecastedGuests { get; set; }
        public long CumulativeVarGuests { get; set; }
        public long CumulativeActLab { get; set; }
        public long CumulativeSchLab { get; set; }
        public long CumulativeVarLab { get; set; }
        public double CumulativeBohActLab { get; set; }
        public double CumulativeBohSchLab { get; set; }
        public double CumulativeVarBohLab { get; set; }
        public double CumulativeFohActLab { get; set; }
        public double CumulativeFohSchLab { get; set; }
        public double CumulativeVarFohLab { get; set; }
        public double CumulativeActHrs { get; set; }
        public double CumulativeSchHrs { get; set; }
        public double CumulativeVarHrs { get; set; }
        public double CumulativeBohActHrs { get; set; }
        public double CumulativeBohSchHrs { get; set; }
        public double CumulativeVarBohHrs { get; set; }
        public double CumulativeFohActHrs { get; set; }
        public double CumulativeFohSchHrs { get; set; }
        public double CumulativeVarFohHrs { get; set; }
        public long? TotalClockedInNumber { get; set; }
        public long? TotalClockedInSchNumber { get; set; }
        /// <summary>
        /// Set by SaveStatistics from its argument, or from the app's number format when that
        /// argument is null or empty.
        /// </summary>
        public string CurrencySymbol { get; set; }
        public double? CurrencyRatio { get; set; }
        public double? ActualNetSales { get; set; }
        public double? ForecastedNetSales { get; set; }

        /// <summary>
        /// Not mapped to a column, so it is never stored and comes back null from every query until
        /// the caller sets it.
        /// </summary>
        [Ignore]
        public string LocationName { get; set; }
        /// <summary>
        /// Also ignored by the mapping; like LocationName, it carries data only in memory.
        /// </summary>
        [Ignore]
        public long? EmployeesClockedIn { get; set; }
    }
}

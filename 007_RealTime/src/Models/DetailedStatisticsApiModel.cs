/*
 * Time-sliced statistics built on StatisticsApiModel. The slice bounds and date are kept as
 * strings, and every measure is a non-nullable running total, so an absent value reads as zero.
 * Most measures come as an actual or scheduled figure, a forecast or scheduled counterpart, and a
 * Var field, each optionally split into FOH and BOH. This class does no arithmetic, so the
 * relation between a total, its parts and its variance holds only if the sender keeps it.
 */
namespace RealTime.Api.Models
{
    public class DetailedStatisticsApiModel : StatisticsApiModel
    {
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string DataDate { get; set; }
        public double CumulativeEarnedHrs { get; set; }
        public double CumulativeVarEarnedHrs { get; set; }
        public double CumulativeFohEarnedHrs { get; set; }
        public double CumulativeVarFohEarnedHrs { get; set; }
        public double CumulativeBohEarnedHrs { get; set; }
        public double CumulativeVarBohEarnedHrs { get; set; }
        /// <summary>
        /// Sales, checks and guests are whole-number counts (long).
        /// </summary>
        public long CumulativeSales { get; set; }
        public long CumulativeForecastedSales { get; set; }
        public long CumulativeVarSales { get; set; }
        public long CumulativeChecks { get; set; }
        public long CumulativeForecastedChecks { get; set; }
        public long CumulativeVarChecks { get; set; }
        public long CumulativeGuests { get; set; }
        public long CumulativeForecastedGuests { get; set; }
        public long CumulativeVarGuests { get; set; }
        /// <summary>
        /// The overall labor totals are long, while their FOH and BOH parts below are double, so
        /// the parts are not limited to whole values.
        /// </summary>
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
    }
}

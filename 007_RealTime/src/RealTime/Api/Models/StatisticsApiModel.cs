/*
 * Shared shape for per-location labor and sales figures, with no behavior of its own. Every figure
 * except LocationId is nullable, so a value the server leaves out stays null instead of reading as
 * zero, and readers must tell null apart from 0. The fields come in families: actual, Sch, Var and
 * earned values, most of them with Foh and Boh variants alongside the total.
 */
using Common.Api.Models;

namespace RealTime.Api.Models
{
    public abstract class StatisticsApiModel
    {
        public long LocationId { get; set; }
        public long? ForecastedSales { get; set; }
        public long? ForecastedGuests { get; set; }
        public long? Checks { get; set; }
        public long? Guests { get; set; }
        /// <summary>
        /// ActLab is a whole number while FohActLab and BohActLab allow fractions. SchLab and
        /// VarLab follow the same pattern against their Foh and Boh parts.
        /// </summary>
        public long? ActLab { get; set; }
        public double? ActHrs { get; set; }
        public double? FohActLab { get; set; }
        public double? FohActHrs { get; set; }
        public double? BohActLab { get; set; }
        public double? BohActHrs { get; set; }
        public double? SalesPer { get; set; }
        public long? FohNumber { get; set; }
        public long? BohNumber { get; set; }
        public long? MgmtNumber { get; set; }
        public long? BohNumberSch { get; set; }
        public long? FohNumberSch { get; set; }
        public long? MgmtNumberSch { get; set; }
        /// <summary>
        /// The Var fields are held as separate values, not computed here, so they match only what
        /// the server sent.
        /// </summary>
        public long? VarSales { get; set; }
        public long? VarGuests { get; set; }
        public long? VarChecks { get; set; }
        public long? SchLab { get; set; }
        public double? SchHrs { get; set; }
        public double? FohSchLab { get; set; }
        public double? FohSchHrs { get; set; }
        public double? BohSchLab { get; set; }
        public double? BohSchHrs { get; set; }
        public long? VarLab { get; set; }
        public double? VarHrs { get; set; }
        public double? VarFohLab { get; set; }
        public double? VarFohHrs { get; set; }
        public double? VarBohLab { get; set; }
        public double? VarBohHrs { get; set; }
        public long? Sales { get; set; }
        public long? ForecastedChecks { get; set; }
        public double? ActLaborPercent { get; set; }
        public double? ActFohPercent { get; set; }
        public double? ActBohPercent { get; set; }
        public double? EarnedHrs { get; set; }
        public double? FohEarnedHrs { get; set; }
        public double? BohEarnedHrs { get; set; }
        public double? VarEarnedHrs { get; set; }
        public double? VarFohEarnedHrs { get; set; }
        public double? VarBohEarnedHrs { get; set; }
        /// <summary>
        /// Clocked-in counts sit beside their Sch counterpart, just as FohNumber pairs with
        /// FohNumberSch.
        /// </summary>
        public long? TotalClockedInNumber { get; set; }
        public long? TotalClockedInSchNumber { get; set; }
    }
}

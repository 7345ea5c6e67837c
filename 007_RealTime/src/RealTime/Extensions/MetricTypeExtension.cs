/*
 * Maps any MetricType to what the UI shows for it: a localized name, an optional description, a
 * frame background color and three column header titles. All four are stateless extension methods
 * built on switch statements over the enum. They read strings from MobileResources and colors from
 * the app's color resources, so they can be called in any order. A type without a case falls to a
 * default: an empty name, an empty description, the orange frame color, or three empty titles.
 * Adding a metric means extending each switch that should know about it, because a switch with a
 * default branch gives no compiler warning for a missing case.
 */
using RealTime.Enums;
using Xamarin.Forms;

namespace RealTime.Infrastructure.Extensions
{
    /// <summary>
    /// Stateless helpers; each result depends only on the arguments and on the resource classes
    /// that are read.
    /// </summary>
    public static class MetricTypeExtension
    {
        /// <summary>
        /// Returns the localized display label through a one-to-one switch. Most cases return the
        /// resource of the same name, so ActHrs gives MobileResources.ActHrs.
        /// </summary>
        public static string GetName(this MetricType type)
        {
            switch (type)
            {
                case MetricType.ActBohPercent:
                    return MobileResources.ActBohPercent;
                case MetricType.ActFohPercent:
                    return MobileResources.ActFohPercent;
                case MetricType.ActHrs:
                    return MobileResources.ActHrs;
                case MetricType.ActLab:
                    return MobileResources.ActLab;
                case MetricType.ActLaborPercent:
                    return MobileResources.ActLaborPercent;
                case MetricType.BohActHrs:
                    return MobileResources.BohActHrs;
                case MetricType.BohActLab:
                    return MobileResources.BohActLab;
                case MetricType.BohNumber:
                    return MobileResources.BohNumber;
                case MetricType.BohSchHrs:
                    return MobileResources.BohSchHrs;
                case MetricType.BohSchLab:
                    return MobileResources.BohSchLab;
                case MetricType.Checks:
                    return MobileResources.Checks;
                case MetricType.FohActHrs:
                    return MobileResources.FohActHrs;
                case MetricType.FohActLab:
                    return MobileResources.FohActLab;
                case MetricType.FohNumber:
                    return MobileResources.FohNumber;
                case MetricType.FohSchHrs:
                    return MobileResources.FohSchHrs;
                case MetricType.FohSchLab:
                    return MobileResources.FohSchLab;
                case MetricType.ForecastedChecks:
                    return MobileResources.ForecastedChecks;
                case MetricType.ForecastedGuests:
                    return MobileResources.ForecastedGuests;
                case MetricType.ForecastedSales:
                    return MobileResources.ForecastedSales;
                case MetricType.Guests:
                    return MobileResources.Guests;
                case MetricType.MgmtNumber:
                    return MobileResources.MgmtNumber;
                case MetricType.Sales:
                    return MobileResources.Sales;
                case MetricType.SalesPer:
                    return MobileResources.SalesPer;
                // ActualNetSales sits among the sales entries, and it is also the only type that
                // GetDescription returns text for.
                case MetricType.ActualNetSales:
                    return MobileResources.ActualNetSales;
                case MetricType.SchHrs:
                    return MobileResources.SchHrs;
                case MetricType.SchLab:
                    return MobileResources.SchLab;
                case MetricType.VarBohHrs:
                    return MobileResources.VarBohHrs;
                case MetricType.VarBohLab:
                    return MobileResources.VarBohLab;
                case MetricType.VarChecks:
                    return MobileResources.VarChecks;
                case MetricType.VarFohHrs:
                    return MobileResources.VarFohHrs;
                case MetricType.VarFohLab:
                    return MobileResources.VarFohLab;
                case MetricType.VarGuests:
                    return MobileResources.VarGuests;
                case MetricType.VarHrs:
                    return MobileResources.VarHrs;
                case MetricType.VarLab:
                    return MobileResources.VarLab;
                case MetricType.VarSales:
                    return MobileResources.VarSales;
                case MetricType.PercentVarianceSales:
                    return MobileResources.PercentVarianceSales;
                case MetricType.CheckAverage:
                    return MobileResources.CheckAverage;
                case MetricType.PercentVarianceGuests:
                    return MobileResources.PercentVarianceGuests;
                case MetricType.EmployeesClocked:
                    return MobileResources.EmployeesClocked;
                // The earned-hours entries here still follow the same-name pattern; only the
                // cumulative entries below differ from it.
                case MetricType.EarnedHrs:
                    return MobileResources.EarnedHrs;
                case MetricType.FohEarnedHrs:
                    return MobileResources.FohEarnedHrs;
                case MetricType.BohEarnedHrs:
                    return MobileResources.BohEarnedHrs;
                case MetricType.VarEarnedHrs:
                    return MobileResources.VarEarnedHrs;
                case MetricType.VarFohEarnedHrs:
                    return MobileResources.VarFohEarnedHrs;
                case MetricType.VarBohEarnedHrs:
                    return MobileResources.VarBohEarnedHrs;
                // The cumulative earned-hours types map to resources named with "Cumul" rather
                // than "Cumulative", so the same-name pattern breaks here; check the resource name
                // when adding a sibling metric.
                case MetricType.CumulativeEarnedHrs:
                    return MobileResources.CumulEarnedHrs;
                case MetricType.CumulativeFohEarnedHrs:
                    return MobileResources.CumulFohEarnedHrs;
                case MetricType.CumulativeBohEarnedHrs:
                    return MobileResources.CumulBohEarnedHrs;
                case MetricType.CumulativeVarEarnedHrs:
                    return MobileResources.CumulVarEarnedHrs;
                case MetricType.CumulativeVarFohEarnedHrs:
                    return MobileResources.CumulVarFohEarnedHrs;
                case MetricType.CumulativeVarBohEarnedHrs:
                    return MobileResources.CumulVarBohEarnedHrs;
                case MetricType.PerPersonAverage:
                    return MobileResources.PerPersonAverage;
                // A value without a case, such as an integer cast to MetricType, gets an empty
                // label rather than an exception, so callers must handle string.Empty.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns explanatory text for a metric. Only ActualNetSales has any; every other value
        /// returns string.Empty, and an empty result is how a caller can tell that no description
        /// exists.
        /// </summary>
        public static string GetDescription(this MetricType type)
        {
            if (type == MetricType.ActualNetSales)
            {
                return MobileResources.NetSalesDescription;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Chooses the frame background by metric family. Sales amounts and the per-check and
        /// per-guest averages are green, check and guest counts are blue, and everything else is
        /// orange.
        /// </summary>
        public static Color GetDefaultColor(this MetricType type)
        {
            switch (type)
            {
                // These are the sales family, including CheckAverage and PerPersonAverage, which
                // GetTitles also heads with a sales column.
                case MetricType.ForecastedSales:
                case MetricType.Sales:
                case MetricType.SalesPer:
                case MetricType.VarSales:
                case MetricType.PercentVarianceSales:
                case MetricType.CheckAverage:
                case MetricType.PerPersonAverage:
                case MetricType.ActualNetSales:
                    return Resources.AppResources.Colors.GreenFrameBackground;
                // Check and guest counts, together with their forecasts and variances, share the
                // blue frame.
                case MetricType.Checks:
                case MetricType.ForecastedChecks:
                case MetricType.ForecastedGuests:
                case MetricType.Guests:
                case MetricType.VarChecks:
                case MetricType.VarGuests:
                case MetricType.PercentVarianceGuests:
                    return Resources.AppResources.Colors.BlueFrameBackground;
                // The plain, variance and cumulative earned-hours types are listed explicitly. If
                // the default color below were changed, these would still stay orange.
                case MetricType.EarnedHrs:
                case MetricType.FohEarnedHrs:
                case MetricType.BohEarnedHrs:
                case MetricType.VarEarnedHrs:
                case MetricType.VarFohEarnedHrs:
                case MetricType.VarBohEarnedHrs:
                case MetricType.CumulativeEarnedHrs:
                case MetricType.CumulativeFohEarnedHrs:
                case MetricType.CumulativeBohEarnedHrs:
                case MetricType.CumulativeVarEarnedHrs:
                case MetricType.CumulativeVarFohEarnedHrs:
                case MetricType.CumulativeVarBohEarnedHrs:
                    return Resources.AppResources.Colors.OrangeFrameBackground;
                // Every type not listed above gets orange too, including ActLab, ActHrs, FohNumber
                // and EmployeesClocked.
                default:
                    return Resources.AppResources.Colors.OrangeFrameBackground;
            }
        }

        /// <summary>
        /// Builds the three column headers for a metric's table. The usual pattern is an actual
        /// column, a comparison column (forecast, scheduled or another input) and a result column.
        /// Every branch returns exactly three entries in a newly allocated array, so a caller may
        /// change the array without affecting later calls. isTablet only swaps the third header of
        /// percentage layouts for longer wording. isClockedInOnServerSide only matters for
        /// EmployeesClocked.
        /// </summary>
        public static string[] GetTitles(this MetricType type, bool isTablet = false, bool isClockedInOnServerSide = false)
        {
            switch (type)
            {
                // Example: GetTitles(MetricType.Sales) returns HeaderActualTitle,
                // HeaderForecastTitle and HeaderPercentageTitle; with isTablet true, the third
                // entry becomes HeaderPercentageOfForecastTitle.
                case MetricType.Sales:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderForecastTitle, isTablet ? MobileResources.HeaderPercentageOfForecastTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.ForecastedSales:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderForecastTitle, isTablet ? MobileResources.HeaderPercentageOfForecastTitle : MobileResources.HeaderPercentageTitle };
                // Variance types keep HeaderVarianceTitle as the third header whatever isTablet
                // is; the flag is not read in this branch.
                case MetricType.VarSales:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderForecastTitle, MobileResources.HeaderVarianceTitle };
                case MetricType.ActualNetSales:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderForecastTitle, isTablet ? MobileResources.HeaderPercentageOfForecastTitle : MobileResources.HeaderPercentageTitle };
                // Checks and guests repeat the Sales pattern: actual against forecast, with the
                // wider percentage wording on tablets.
                case MetricType.Checks:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderForecastTitle, isTablet ? MobileResources.HeaderPercentageOfForecastTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.ForecastedChecks:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderForecastTitle, isTablet ? MobileResources.HeaderPercentageOfForecastTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.VarChecks:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderForecastTitle, MobileResources.HeaderVarianceTitle };
                case MetricType.Guests:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderForecastTitle, isTablet ? MobileResources.HeaderPercentageOfForecastTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.ForecastedGuests:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderForecastTitle, isTablet ? MobileResources.HeaderPercentageOfForecastTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.VarGuests:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderForecastTitle, MobileResources.HeaderVarianceTitle };
                // From here the Lab and Hrs metrics compare against scheduled rather than
                // forecast. The second header is therefore HeaderScheduledTitle, and the tablet
                // percentage wording is HeaderPercentageOfScheduledTitle.
                case MetricType.ActLab:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderPercentageOfScheduledTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.SchLab:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderPercentageOfScheduledTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.VarLab:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, MobileResources.HeaderVarianceTitle };
                case MetricType.FohActLab:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderPercentageOfScheduledTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.FohSchLab:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderPercentageOfScheduledTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.VarFohLab:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, MobileResources.HeaderVarianceTitle };
                case MetricType.BohActLab:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderPercentageOfScheduledTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.BohSchLab:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderPercentageOfScheduledTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.VarBohLab:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, MobileResources.HeaderVarianceTitle };
                // The Hrs metrics mirror the Lab metrics exactly, including their Foh and Boh
                // splits and their Var forms.
                case MetricType.ActHrs:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderPercentageOfScheduledTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.SchHrs:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderPercentageOfScheduledTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.VarHrs:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, MobileResources.HeaderVarianceTitle };
                case MetricType.FohActHrs:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderPercentageOfScheduledTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.FohSchHrs:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderPercentageOfScheduledTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.VarFohHrs:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, MobileResources.HeaderVarianceTitle };
                case MetricType.BohActHrs:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderPercentageOfScheduledTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.BohSchHrs:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderPercentageOfScheduledTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.VarBohHrs:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, MobileResources.HeaderVarianceTitle };
                // Each of the three percent metrics gets its own tablet header instead of the
                // shared percentage-of-scheduled one; without isTablet, all three fall back to
                // HeaderPercentageTitle.
                case MetricType.ActLaborPercent:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderActLabPercentageTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.ActFohPercent:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderActFohPercentageTitle : MobileResources.HeaderPercentageTitle };
                case MetricType.ActBohPercent:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, isTablet ? MobileResources.HeaderActBohPercentageTitle : MobileResources.HeaderPercentageTitle };
                // SalesPer uses sales, hours and HeaderSalesPerHrsTitle headers with no percentage
                // column, so isTablet has no effect here.
                case MetricType.SalesPer:
                    return new string[] { MobileResources.HeaderSalesTitle, MobileResources.HeaderHoursTitle, MobileResources.HeaderSalesPerHrsTitle };
                // FohNumber, BohNumber and MgmtNumber show actual, scheduled and variance headers
                // whatever isTablet is.
                case MetricType.FohNumber:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, MobileResources.HeaderVarianceTitle };
                case MetricType.BohNumber:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, MobileResources.HeaderVarianceTitle };
                case MetricType.MgmtNumber:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, MobileResources.HeaderVarianceTitle };
                // The plain and cumulative earned-hours types share one header set whose third
                // column is HeaderHrsTitle. The variance forms below swap that column for
                // HeaderVarHrsTitle, and neither set reads isTablet.
                case MetricType.EarnedHrs:
                case MetricType.FohEarnedHrs:
                case MetricType.BohEarnedHrs:
                case MetricType.CumulativeEarnedHrs:
                case MetricType.CumulativeFohEarnedHrs:
                case MetricType.CumulativeBohEarnedHrs:
                    return new string[] { MobileResources.HeaderSalesTitle, MobileResources.HeaderForecastTitle, MobileResources.HeaderHrsTitle };
                case MetricType.VarEarnedHrs:
                case MetricType.VarFohEarnedHrs:
                case MetricType.VarBohEarnedHrs:
                case MetricType.CumulativeVarEarnedHrs:
                case MetricType.CumulativeVarFohEarnedHrs:
                case MetricType.CumulativeVarBohEarnedHrs:
                    return new string[] { MobileResources.HeaderSalesTitle, MobileResources.HeaderForecastTitle, MobileResources.HeaderVarHrsTitle };
                // The percent-variance metrics use the same forecast-based headers as Sales,
                // including the tablet wording.
                case MetricType.PercentVarianceSales:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderForecastTitle, isTablet ? MobileResources.HeaderPercentageOfForecastTitle : MobileResources.HeaderPercentageTitle };
                // CheckAverage and PerPersonAverage follow the SalesPer shape: two input columns,
                // then a derived third column.
                case MetricType.CheckAverage:
                    return new string[] { MobileResources.HeaderSalesTitle, MobileResources.HeaderChecksTitle, MobileResources.HeaderAverageTitle };
                case MetricType.PercentVarianceGuests:
                    return new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderForecastTitle, isTablet ? MobileResources.HeaderPercentageOfForecastTitle : MobileResources.HeaderPercentageTitle };
                // There are two layouts here. When isClockedInOnServerSide is true, the usual
                // actual, scheduled and variance headers are used. Otherwise the headers split
                // into Foh, Boh and Mgmt counts. isTablet is ignored in both cases.
                case MetricType.EmployeesClocked:
                    return isClockedInOnServerSide
                        ? new string[] { MobileResources.HeaderActualTitle, MobileResources.HeaderScheduledTitle, MobileResources.HeaderVarianceTitle }
                        : new string[] { MobileResources.HeaderFohNumberTitle, MobileResources.HeaderBohNumberTitle, MobileResources.HeaderMgmtNumberTitle };
                case MetricType.PerPersonAverage:
                    return new string[] { MobileResources.HeaderSalesTitle, MobileResources.HeaderGuestsTitle, MobileResources.HeaderPPATitle };
                // Unknown types still get three entries, all empty, so callers reading positions 0
                // to 2 stay in range.
                default:
                    return new string[] { string.Empty, string.Empty, string.Empty };
            }
        }
    }
}

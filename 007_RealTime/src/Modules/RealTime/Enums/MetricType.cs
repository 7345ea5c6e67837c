/*
 * Identifies each metric the app can show: Undefined is zero, the metrics after it count up
 * implicitly, and the last group is pinned at 101 through 107.
 */
namespace RealTime.Enums
{
    public enum MetricType
    {
        Undefined = 0,

        /// <summary>
        /// Implicit values start here at 1 and rise by one per member, so inserting a member
        /// anywhere in this run shifts every later value in it.
        /// </summary>
        ActFohPercent,

        ActBohPercent,

        ActHrs,

        ActLab,

        ActLaborPercent,

        BohActHrs,

        BohActLab,

        BohNumber,

        BohSchHrs,

        BohSchLab,

        Checks,

        FohActHrs,

        FohActLab,

        FohNumber,

        FohSchHrs,

        FohSchLab,

        ForecastedChecks,

        ForecastedGuests,

        ForecastedSales,

        Guests,

        MgmtNumber,

        Sales,

        SalesPer,

        SchHrs,

        SchLab,

        VarBohHrs,

        VarBohLab,

        VarChecks,

        VarFohHrs,

        VarFohLab,

        VarGuests,

        VarHrs,

        VarLab,

        VarSales,

        EarnedHrs,

        FohEarnedHrs,

        BohEarnedHrs,

        VarEarnedHrs,

        VarFohEarnedHrs,

        VarBohEarnedHrs,

        CumulativeEarnedHrs,

        CumulativeFohEarnedHrs,

        CumulativeBohEarnedHrs,

        CumulativeVarEarnedHrs,

        CumulativeVarFohEarnedHrs,

        /// <summary>
        /// The implicit run ends here at 46, leaving a gap below the explicit 101 that follows.
        /// </summary>
        CumulativeVarBohEarnedHrs,

        PercentVarianceSales = 101,

        CheckAverage = 102,

        PercentVarianceGuests = 103,

        EmployeesClocked = 104,

        PerPersonAverage = 105,

        ActualNetSales = 106,

        BeginDateTime = 107
    }
}

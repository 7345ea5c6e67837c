/*
 * Turns a nullable metric value into the text of a comparison column, choosing the format from the
 * metric kind. Base metrics such as sales, checks, labour and hours are shown as percentages from
 * the app-wide format, which expects a fraction. Variance metrics are shown either as location
 * currency or as plain numbers. A missing value becomes the resource's undefined-value text, as in
 * the actual-value provider.
 */
using RealTime.Enums;
using System.Globalization;
namespace RealTime.Infrastructure.Metrics
{
    public class DDDeltaFormatProvider : IQuntityFormatProvider
    {
        /// <summary>
        /// Callers must pass fractions for the "P" branches and raw amounts for the currency and
        /// number branches; the method applies no scaling of its own.
        /// </summary>
        public string GetQuantityString( decimal? nullableValue, MetricType type, NumberFormatInfo locationNumberFormat )
        {
            // A missing value returns the placeholder text before any format is applied.
            if( !nullableValue.HasValue || nullableValue == null )
                return MobileResources.StatisticUndefinedValue;

            var value = nullableValue.Value;

            switch( type )
            {
                //формат: В процентах с двумя знаками после запятой
                case MetricType.ForecastedSales:
                case MetricType.Sales:
                case MetricType.ActualNetSales:
                    // "P" multiplies by 100 and uses the format's default percent digits, so
                    // 0.0525 under an en-US format shows as "5.25%", while 5.25 would show as
                    // "525.00%".
                    return value.ToString( "P", AppSettings.Instance.NumberFormat );
                //формат: Валюта (выбранная на сервере)
                case MetricType.VarSales:
                    // The sales variance is a signed currency amount; where the minus sign goes
                    // comes from the location format's negative currency pattern.
                    return value.ToString( "C0", locationNumberFormat );
                //формат: В процентах с двумя знаками после запятой
                case MetricType.Checks:
                case MetricType.ForecastedChecks:
                    return value.ToString( "P", AppSettings.Instance.NumberFormat );
                //формат: Целое число
                case MetricType.VarChecks:
                    // The check variance is a whole signed number, so -3 gives "-3".
                    return value.ToString( "N0", AppSettings.Instance.NumberFormat );
                //формат: В процентах с двумя знаками после запятой
                case MetricType.ForecastedGuests:
                case MetricType.Guests:
                    return value.ToString( "P", AppSettings.Instance.NumberFormat );
                //формат: Целое число
                case MetricType.VarGuests:
                    return value.ToString( "N0", AppSettings.Instance.NumberFormat );

                case MetricType.ActLab:
                case MetricType.SchLab:
                    // Labour totals here are ratios shown as percentages, while their variance
                    // rows directly below switch to whole location currency.
                    return value.ToString( "P", AppSettings.Instance.NumberFormat );
                case MetricType.VarLab:
                    return value.ToString( "C0", locationNumberFormat );
                case MetricType.FohActLab:
                case MetricType.FohSchLab:
                    return value.ToString( "P", AppSettings.Instance.NumberFormat );
                case MetricType.VarFohLab:
                    return value.ToString( "C0", locationNumberFormat );
                case MetricType.BohActLab:
                case MetricType.BohSchLab:
                    return value.ToString( "P", AppSettings.Instance.NumberFormat );
                case MetricType.VarBohLab:
                    return value.ToString( "C0", locationNumberFormat );

                case MetricType.ActHrs:
                case MetricType.SchHrs:
                    return value.ToString( "P", AppSettings.Instance.NumberFormat );
                case MetricType.VarHrs:
                    // Hour variances keep two decimals, so -1.25 gives "-1.25".
                    return value.ToString( "N2", AppSettings.Instance.NumberFormat );
                case MetricType.FohActHrs:
                case MetricType.FohSchHrs:
                    return value.ToString( "P", AppSettings.Instance.NumberFormat );
                case MetricType.VarFohHrs:
                    return value.ToString( "N2", AppSettings.Instance.NumberFormat );
                case MetricType.BohActHrs:
                case MetricType.BohSchHrs:
                    return value.ToString( "P", AppSettings.Instance.NumberFormat );
                case MetricType.VarBohHrs:
                    return value.ToString( "N2", AppSettings.Instance.NumberFormat );

                //формат: Целое число
                case MetricType.BohNumber:
                case MetricType.FohNumber:
                case MetricType.MgmtNumber:
                    // Headcounts stay whole numbers in this column too.
                    return value.ToString( "N0", AppSettings.Instance.NumberFormat );

                //формат: В процентах с двумя знаками после запятой
                case MetricType.ActFohPercent:
                case MetricType.ActBohPercent:
                case MetricType.ActLaborPercent:
                    return value.ToString( "P", AppSettings.Instance.NumberFormat );
                case MetricType.SalesPer:
                    // "C" with no precision uses the location's CurrencyDecimalDigits, so 45.2
                    // under an en-US format gives "$45.20", unlike the "C0" used in the
                    // actual-value provider.
                    return value.ToString( "C", locationNumberFormat );
                //Для следующих не было фидбэка, сделал как в выше перечесленных значениях 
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
                    // Earned-hour values are shown here as plain numbers with two decimals, so
                    // 3.456 gives "3.46".
                    return value.ToString( "N2", AppSettings.Instance.NumberFormat );

                case MetricType.PercentVarianceSales:
                    return value.ToString( "P", AppSettings.Instance.NumberFormat );
                case MetricType.CheckAverage:
                    // Check average and per-person average keep the location's decimal places, so
                    // 18.7 under an en-US format gives "$18.70".
                    return value.ToString( "C", locationNumberFormat );
                case MetricType.PercentVarianceGuests:
                    return value.ToString( "P", AppSettings.Instance.NumberFormat );
                case MetricType.EmployeesClocked:
                    // Clocked-in employees are a whole count, so 14 gives "14".
                    return value.ToString( "N0", AppSettings.Instance.NumberFormat );
                case MetricType.PerPersonAverage:
                    return value.ToString( "C", locationNumberFormat );
                default:
                    // Metric kinds not listed fall back to decimal's general format, which keeps
                    // the stored scale, so 0.50m prints as "0.50".
                    return value.ToString( AppSettings.Instance.NumberFormat );
            }
        }
    }
}

/*
 * Turns a nullable metric value into display text, choosing the format from the metric kind.
 * Money-like metrics use currency formats with the location's NumberFormatInfo, while counts and
 * hours use number formats from the app-wide settings. A missing value becomes the resource's
 * undefined-value text. The delta provider below implements the same interface for the same metric
 * kinds but renders many of them differently.
 */
using RealTime.Enums;
using System.Globalization;
namespace RealTime.Infrastructure.Metrics
{
    public class DDActualFormatProvider : IQuntityFormatProvider
    {
        /// <summary>
        /// The location format is used only by the currency branches; every other branch uses
        /// AppSettings.Instance.NumberFormat, so the symbol comes from the location and the
        /// separators of plain numbers come from the app.
        /// </summary>
        public string GetQuantityString( decimal ? nullableValue, MetricType type, NumberFormatInfo locationNumberFormat )
        {
            // No format string is tried on a missing value; the placeholder text is returned
            // instead.
            if( !nullableValue.HasValue || nullableValue == null )
                return MobileResources.StatisticUndefinedValue;

            var value = nullableValue.Value;

            switch( type )
            {
                //формат: Валюта (выбранная на сервере)
                case MetricType.ForecastedSales:
                case MetricType.Sales:
                case MetricType.VarSales:
                case MetricType.ActualNetSales:
                    // "C0" rounds to whole currency units with the location's symbol and pattern,
                    // so 1234.56 under an en-US format gives "$1,235".
                    return value.ToString( "C0", locationNumberFormat );
                //формат: Целое число
                case MetricType.Checks:
                case MetricType.ForecastedChecks:
                case MetricType.VarChecks:
                    // "N0" adds group separators and drops decimals, so 1234.6 under an en-US
                    // format gives "1,235".
                    return value.ToString( "N0", AppSettings.Instance.NumberFormat );
                //формат: Целое число
                case MetricType.ForecastedGuests:
                case MetricType.Guests:
                case MetricType.VarGuests:
                    return value.ToString( "N0", AppSettings.Instance.NumberFormat );
                //формат: Валюта (выбранная на сервере)
                case MetricType.ActLab:
                case MetricType.SchLab:
                case MetricType.VarLab:
                    return value.ToString( "C0", locationNumberFormat );
                case MetricType.FohActLab:
                case MetricType.FohSchLab:
                case MetricType.VarFohLab:
                    // "C2" keeps cents for the front and back labour splits, so 1234.5 under an
                    // en-US format gives "$1,234.50".
                    return value.ToString( "C2", locationNumberFormat );
                case MetricType.BohActLab:
                case MetricType.BohSchLab:
                case MetricType.VarBohLab:
                    return value.ToString( "C2", locationNumberFormat );
                case MetricType.ActHrs:
                case MetricType.SchHrs:
                case MetricType.VarHrs:
                    // Hours keep two decimals, so 7.5 gives "7.50".
                    return value.ToString( "N2", AppSettings.Instance.NumberFormat );
                case MetricType.FohActHrs:
                case MetricType.FohSchHrs:
                case MetricType.VarFohHrs:
                    return value.ToString( "N2", AppSettings.Instance.NumberFormat );
                case MetricType.BohActHrs:
                case MetricType.BohSchHrs:
                case MetricType.VarBohHrs:
                    return value.ToString( "N2", AppSettings.Instance.NumberFormat );
                case MetricType.BohNumber:
                case MetricType.FohNumber:
                case MetricType.MgmtNumber:
                    // Headcounts are whole numbers, so 12 gives "12".
                    return value.ToString( "N0", AppSettings.Instance.NumberFormat );
                //формат: Валюта (выбранная на сервере)
                case MetricType.ActLaborPercent:
                    return value.ToString( "C0", locationNumberFormat );
                case MetricType.ActFohPercent:
                case MetricType.ActBohPercent:
                    return value.ToString( "C2", locationNumberFormat );
                case MetricType.SalesPer:
                    return value.ToString( "C0", locationNumberFormat );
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
                    return value.ToString( "C0", locationNumberFormat );

                case MetricType.PercentVarianceSales:
                    return value.ToString( "C0", locationNumberFormat );
                case MetricType.CheckAverage:
                    // The check average is shown in whole currency units, so 18.70 under an en-US
                    // format gives "$19".
                    return value.ToString( "C0", locationNumberFormat );
                case MetricType.PercentVarianceGuests:
                    return value.ToString( "N0", AppSettings.Instance.NumberFormat );
                case MetricType.EmployeesClocked:
                    return value.ToString( "N0", AppSettings.Instance.NumberFormat );
                case MetricType.PerPersonAverage:
                    return value.ToString( "C0", locationNumberFormat );
                default:
                    // Any metric kind not listed above falls here; decimal's general format keeps
                    // the value's stored scale, so 12.50m prints as "12.50" and 12.5m as "12.5".
                    return value.ToString( AppSettings.Instance.NumberFormat );
            }
        }
    }
}

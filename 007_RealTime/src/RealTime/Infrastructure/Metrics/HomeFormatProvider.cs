/*
 * Turns a nullable metric value into home-screen text, choosing a .NET standard numeric format
 * string by metric type. The currency formats C0, C2 and C use the location NumberFormatInfo
 * passed in, so its currency symbol applies. Counts, hours and percentages use the app-wide
 * AppSettings.Instance.NumberFormat and ignore the location format.
 */
using System.Globalization;

using Common.Helpers;

using RealTime.Enums;

namespace RealTime.Infrastructure.Metrics
{
	public class HomeFormatProvider : IQuntityFormatProvider
	{
		public string GetQuantityString(decimal? nullableValue, MetricType type, NumberFormatInfo locationNumberFormat)
		{
			// A missing value yields the localized undefined-value resource instead of a number.
			if (nullableValue == null || !nullableValue.HasValue)
				return MobileResources.StatisticUndefinedValue;

			var value = nullableValue.Value;

			switch (type)
			{
				case MetricType.ForecastedSales:
				case MetricType.Sales:
				case MetricType.VarSales:
				case MetricType.ActualNetSales:
					// C0 rounds to whole currency units, so with a dollar format 1234.4 becomes
					// $1,234.
					return value.ToString("C0", locationNumberFormat);
				case MetricType.Checks:
				case MetricType.ForecastedChecks:
				case MetricType.VarChecks:
					return value.ToString("N0", AppSettings.Instance.NumberFormat);
				case MetricType.ForecastedGuests:
				case MetricType.Guests:
				case MetricType.VarGuests:
					return value.ToString("N0", AppSettings.Instance.NumberFormat);
				case MetricType.ActLab:
				case MetricType.SchLab:
				case MetricType.VarLab:
					return value.ToString("C0", locationNumberFormat);
				case MetricType.FohActLab:
				case MetricType.FohSchLab:
				case MetricType.VarFohLab:
					// Foh and Boh labor show two currency decimals, whereas total labor above uses
					// C0.
					return value.ToString("C2", locationNumberFormat);
				case MetricType.BohActLab:
				case MetricType.BohSchLab:
				case MetricType.VarBohLab:
					return value.ToString("C2", locationNumberFormat);
				case MetricType.ActHrs:
				case MetricType.SchHrs:
				case MetricType.VarHrs:
					return value.ToString("N2", AppSettings.Instance.NumberFormat);
				case MetricType.FohActHrs:
				case MetricType.FohSchHrs:
				case MetricType.VarFohHrs:
					return value.ToString("N2", AppSettings.Instance.NumberFormat);
				case MetricType.BohActHrs:
				case MetricType.BohSchHrs:
				case MetricType.VarBohHrs:
					return value.ToString("N2", AppSettings.Instance.NumberFormat);
				case MetricType.BohNumber:
				case MetricType.FohNumber:
				case MetricType.MgmtNumber:
					return value.ToString("N0", AppSettings.Instance.NumberFormat);
				case MetricType.ActFohPercent:
				case MetricType.ActBohPercent:
				case MetricType.ActLaborPercent:
					// P multiplies by 100, so a fraction such as 0.253 shows as 25.30 with the
					// format's percent sign when two percent decimals apply.
					return value.ToString("P", AppSettings.Instance.NumberFormat);
				case MetricType.SalesPer:
					return value.ToString("C", locationNumberFormat);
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
					// Earned-hours metrics, cumulative or not, show two decimals like the other
					// hours metrics.
					return value.ToString("N2", AppSettings.Instance.NumberFormat);
				case MetricType.PercentVarianceSales:
					return value.ToString("P", AppSettings.Instance.NumberFormat);
				case MetricType.CheckAverage:
					return value.ToString("C", locationNumberFormat);
				case MetricType.PercentVarianceGuests:
					return value.ToString("P", AppSettings.Instance.NumberFormat);
				case MetricType.EmployeesClocked:
					return value.ToString("N0", AppSettings.Instance.NumberFormat);
				case MetricType.PerPersonAverage:
					return value.ToString("C", locationNumberFormat);
				// Unlisted types fall back to the general format with no fixed number of decimals.
				default:
					return value.ToString(AppSettings.Instance.NumberFormat);
			}
		}
	}
}

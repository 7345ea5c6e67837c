/*
 * Pairs a nullable metric value with its type and formats the pair through a pluggable provider.
 */
using Common.Helpers;

using RealTime.Enums;

namespace RealTime.Infrastructure.Metrics
{
	public class MetricQuantity
	{
		public decimal? Value { get; set; }
		public MetricType Type { get; set; }

		public string ToString(IQuntityFormatProvider provider, string currencySymbol = null)
		{
			var numberFormat = AppSettings.Instance.NumberFormat;
			// A non-empty symbol replaces the app format with one built from that symbol, the
			// app's currency separators and "en-US". A null provider returns null.
			if (!string.IsNullOrEmpty(currencySymbol))
			{
				numberFormat = NumberFormatHelper.GetNumberFormatInfo(currencySymbol,
					AppSettings.Instance.NumberFormat.CurrencyDecimalSeparator,
					AppSettings.Instance.NumberFormat.CurrencyGroupSeparator,
					"en-US");
			}
			return provider?.GetQuantityString(Value, Type, numberFormat);
		}
	}
}

/*
 * Builds one drill-down row view model for a single time span from three presenter sources
 * carrying the actual, forecast and delta quantities. The row is keyed by the statistic id,
 * labelled with the span's start time of day, and flags whether it is the most recent span. Null
 * values become -1 in the numeric fields, beside provider-formatted strings.
 */
using System;

using RealTime.ViewModels.DrillDown2;
using RealTime.ViewModels.DrillDownBase;

namespace RealTime.Infrastructure.Metrics
{
	public class DD2Presenter : IPresenter<DDBaseItemViewModel, DD2PresenterSource>
	{
		#region Fields
		
		/// <summary>
		/// The constructor-supplied symbol wins. If it is null or empty, the actual source's symbol
		/// is used: with null here and "$" on the source, all three strings use "$".
		/// </summary>
		private string _currencySymbol;
		private readonly DDActualFormatProvider _actualFormatProvider = new DDActualFormatProvider();
		private readonly DDForecastFormatProvider _forecastFormatProvider = new DDForecastFormatProvider();
		private readonly DDDeltaFormatProvider _deltaFormatProvider = new DDDeltaFormatProvider();

		#endregion


		#region Ctor

		public DD2Presenter(string currensySymbol = null)
		{
			_currencySymbol = currensySymbol;
		}

		#endregion


		#region IPresenter implementation

		/// <summary>
		/// Sources order : actual, forecast, delta
		/// </summary>
		public DDBaseItemViewModel Present(params DD2PresenterSource[] sources)
		{
			if (sources == null)
				throw new ArgumentNullException(nameof(sources));

			// At least three sources are required; fewer throw IndexOutOfRangeException.
			var actualSource = sources[0];
			var forecastSource = sources[1];
			var deltaSource = sources[2];
			var currencySymbol = string.IsNullOrEmpty(_currencySymbol) 
				? actualSource.CurrencySymbol 
				: _currencySymbol;

			// Only the time of day feeds the label, so StartDateTime is stored as well to keep the
			// date. IsMostRecentSpan is taken from the actual source.
			var vm = new DD2ItemViewModel(null, null)
			{
				Id = actualSource.StatisticId,
				LocationTimeString = DD2TimeFormatProvider.GetTimeString(actualSource.StartDateTime.TimeOfDay),
				StartDateTime = actualSource.StartDateTime,

				ActualValue = actualSource.MetricQuantity.Value ?? decimal.MinusOne,
				ActualString = actualSource.MetricQuantity.ToString(_actualFormatProvider, currencySymbol),
				ForecastValue = forecastSource.MetricQuantity.Value ?? decimal.MinusOne,
				ForecastString = forecastSource.MetricQuantity.ToString(_forecastFormatProvider, currencySymbol),
				DeltaValue = deltaSource.MetricQuantity.Value ?? decimal.MinusOne,
				DeltaString = deltaSource.MetricQuantity.ToString(_deltaFormatProvider, currencySymbol),

				IsMostRecentSpan = actualSource.IsMostRecent
			};
			return vm;
		}

		#endregion
	}

	public class DD2PresenterSource : IPresenterSource
	{
		public MetricQuantity MetricQuantity { get; set; }
		public int StatisticId { get; set; }
		public DateTime StartDateTime { get; set; }
		public bool IsMostRecent { get; set; }
		public string CurrencySymbol { get; set; }
	}
}

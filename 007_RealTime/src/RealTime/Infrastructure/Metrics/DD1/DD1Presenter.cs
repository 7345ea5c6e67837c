/*
 * Builds one drill-down row view model for a location from three presenter sources that hold the
 * actual, forecast and delta quantities of one metric. Each quantity is stored twice: once as a
 * number and once as text from its matching format provider, all rendered with a single currency
 * symbol.
 */
using System;

using RealTime.ViewModels.DrillDown1;
using RealTime.ViewModels.DrillDownBase;

namespace RealTime.Infrastructure.Metrics
{
	public class DD1Presenter : IPresenter<DDBaseItemViewModel, DD1PresenterSource>
	{
		#region Fields

		/// <summary>
		/// This symbol is an optional override; when it is null or empty, Present uses the actual
		/// source's CurrencySymbol instead.
		/// </summary>
		private string _currencySymbol;
		private readonly DDActualFormatProvider _actualFormatProvider = new DDActualFormatProvider();
		private readonly DDForecastFormatProvider _forecastFormatProvider = new DDForecastFormatProvider();
		private readonly DDDeltaFormatProvider _deltaFormatProvider = new DDDeltaFormatProvider();

		#endregion


		#region Ctor

		public DD1Presenter(string currensySymbol = null)
		{
			_currencySymbol = currensySymbol;
		}

		#endregion


		#region IPresenter implementation

		/// <summary>
		/// Sources order : actual, forecast, delta
		/// </summary>
		public DDBaseItemViewModel Present(params DD1PresenterSource[] sources)
		{
			if (sources == null)
				throw new ArgumentNullException(nameof(sources));

			// At least three entries are required, and fewer throw IndexOutOfRangeException. Only
			// entry 0 supplies the id, the location name and the fallback currency.
			var actualSource = sources[0];
			var forecastSource = sources[1];
			var deltaSource = sources[2];
			var currencySymbol = string.IsNullOrEmpty(_currencySymbol) 
				? actualSource.CurrencySymbol
				: _currencySymbol;

			// A missing value becomes -1 in each numeric field, while the matching string field
			// gets whatever text the provider returns for null.
			var vm = new DD1ItemViewModel(null, null)
			{
				Id = actualSource.LocationId,
				LocationTimeString = actualSource.LocationName,

				ActualValue = actualSource.MetricQuantity.Value?? decimal.MinusOne,
				ActualString = actualSource.MetricQuantity.ToString(_actualFormatProvider, currencySymbol),

				ForecastValue = forecastSource.MetricQuantity.Value?? decimal.MinusOne,
				ForecastString = forecastSource.MetricQuantity.ToString(_forecastFormatProvider, currencySymbol),

				DeltaValue = deltaSource.MetricQuantity.Value?? decimal.MinusOne,
				DeltaString = deltaSource.MetricQuantity.ToString(_deltaFormatProvider, currencySymbol)
			};
			return vm;
		}

		#endregion
	}

	public class DD1PresenterSource : IPresenterSource
	{
		public MetricQuantity MetricQuantity { get; set; }
		public long LocationId { get; set; }
		public string LocationName { get; set; }
		public string CurrencySymbol { get; set; }
	}
}

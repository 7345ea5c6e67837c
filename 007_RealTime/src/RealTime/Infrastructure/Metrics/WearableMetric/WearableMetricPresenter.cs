/*
 * Builds the wearable metric model from three presenter sources carrying the actual, forecast and
 * delta quantities of one metric. The id, name, color and three titles come from the actual
 * source's metric definition. Each value is formatted by its own provider with no currency symbol,
 * so the app-wide number format applies.
 */
using System;

using Common.Infrastructure.Extensions;

using RealTime.DB.Models;
using RealTime.Infrastructure.Extensions;
using RealTime.Wearable.Models;

namespace RealTime.Infrastructure.Metrics
{
	public class WearableMetricPresenter : IPresenter<MetricModel, WearableMetricPresenterSource>
	{
		#region Fields

		private readonly DDActualFormatProvider _actualFormatProvider = new DDActualFormatProvider();
		private readonly DDForecastFormatProvider _forecastFormatProvider = new DDForecastFormatProvider();
		private readonly DDDeltaFormatProvider _deltaFormatProvider = new DDDeltaFormatProvider();

		#endregion


		#region IPresenter implementation

		/// <summary>
		/// Sources order : actual, forecast, delta
		/// </summary>
		public MetricModel Present(params WearableMetricPresenterSource[] sources)
		{
			if (sources == null)
				throw new ArgumentNullException(nameof(sources));

			// Fewer than three sources throw IndexOutOfRangeException.
			var actualSource = sources[0];
			var forecastSource = sources[1];
			var deltaSource = sources[2];
			var dbMetric = actualSource.DBMetric;
			// GetTitles must return at least three entries, which are read by index as the actual,
			// forecast and delta labels.
			var titles = dbMetric.Type.GetTitles(false, false);

			var vm = new MetricModel
			{
				Id = dbMetric.Id,

				Name = dbMetric.Type.GetName(),
				Color = dbMetric.GetColorValue().ToUint(),

				ActualTitle = titles[0],
				ActualValue = actualSource.MetricQuantity.ToString(_actualFormatProvider),

				ForecastTitle = titles[1],
				ForecastValue = forecastSource.MetricQuantity.ToString(_forecastFormatProvider),

				DeltaTitle = titles[2],
				DeltaValue = deltaSource.MetricQuantity.ToString(_deltaFormatProvider)
			};
			return vm;
		}

		#endregion
	}

	public class WearableMetricPresenterSource : IPresenterSource
	{
		public MetricDBModel DBMetric { get; set; }
		public MetricQuantity MetricQuantity { get; set; }
	}
}

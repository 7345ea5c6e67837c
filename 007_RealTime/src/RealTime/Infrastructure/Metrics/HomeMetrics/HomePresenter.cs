/*
 * Turns one metric definition and its quantity into a home-screen tile: the formatted value
 * becomes the title and the metric's name becomes the subtitle.
 */
using System;
using System.Linq;

using RealTime.DB.Models;
using RealTime.Infrastructure.Extensions;
using RealTime.ViewModels.Home;

namespace RealTime.Infrastructure.Metrics
{
	public class HomePresenter : IPresenter<HomeMetricModel, HomePresenterSource>
	{
		private string _currencySymbol;
		private readonly HomeFormatProvider _formatProvider = new HomeFormatProvider();

		public HomePresenter(string currencySymbol = null)
		{
			_currencySymbol = currencySymbol;
		}

		public HomeMetricModel Present(params HomePresenterSource[] sources)
		{
			// Only the first source is used; an empty array makes First throw
			// InvalidOperationException.
			var source = sources.First();
			// The title uses only the constructor's symbol; when that is null,
			// MetricQuantity.ToString falls back to the app-wide format.
			var vm = new HomeMetricModel
			{
				MetricId = source.DBMetric.Id,
				OrderNumber = source.DBMetric.SequenceNumber,
				Title = source.MetricQuantity.ToString(_formatProvider, _currencySymbol),
				Subtitle = source.DBMetric.Type.GetName(),
				Color = source.DBMetric.GetColorValue(),
				IsDirty = true
			};

			return vm;
		}
	}

	public class HomePresenterSource : IPresenterSource
	{
		public MetricDBModel DBMetric { get; set; }
		public MetricQuantity MetricQuantity { get; set; }
	}
}

/*
 * Bar chart of metric values that can highlight one bar by recoloring the series and redrawing on
 * the main thread. It also gives every axis the same solid-line style with device-dependent sizes.
 */
using System;
using System.Collections.Generic;
using Common.Services;
using Core.Extensions;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Xamarin.Forms;
using RealTime.Infrastructure.Metrics;
using Xamarin.Forms;
using static Common.Infrastructure.Extensions.DeviceExtensions;

namespace RealTime.ViewModels.PlotModels
{
	public class DD2MetricPlotModel : MetricPlotModel
	{
		public DD2MetricPlotModel(IEnumerable<IMetricValue> metricValues)
			: base(metricValues)
		{
		}

		#region Public properties

		public Color SelectionColor { get; set; }

		#endregion

		public void SelectBar(int index)
		{
			// An index that matches no bar leaves every bar in ChartColor.
			ActualSeries.Items.ForEach((item, i) => { item.Color = (i == index ? SelectionColor : ChartColor).ToOxyColor(); });

			Device.BeginInvokeOnMainThread(() =>
			{
				try
				{
					// Redraws without updating data; if the plot was disposed before this runs,
					// the error is reported to analytics and the redraw is skipped.
					InvalidatePlot(false);
				}
				catch (ObjectDisposedException ex)
				{
					AnalyticsService.TrackError(ex);
				}
			});
		}

		protected override void ConfigAxes()
		{
			base.ConfigAxes();

			ApplyToAxes(axis =>
			{
				axis.TickStyle = TickStyle.None;
				axis.AxislineStyle = LineStyle.Solid;
				axis.AxislineThickness = 2.OnDevice(4);
				axis.AxisTickToLabelDistance = 6.OnDevice(12);
				axis.FontSize = 9.OnDevice(12);
				axis.AxislineColor = OxyColor.FromAColor(50, OxyColors.Black);
			});
		}
	}
}

/*
 * Reuses the base metric chart axis setup, then removes the X-axis tick marks and hides the Y axis
 * entirely.
 */
using System.Collections.Generic;
using OxyPlot.Axes;
using RealTime.Infrastructure.Metrics;

namespace RealTime.ViewModels.PlotModels
{
	public class HomeMetricPlotModel : MetricPlotModel
	{
		public HomeMetricPlotModel(IEnumerable<MetricValue> metricValues)
			: base(metricValues)
		{
		}

		protected override void ConfigAxes()
		{
			base.ConfigAxes();

			AxisX.TickStyle = TickStyle.None;
			AxisY.IsAxisVisible = false;
		}
	}
}

/*
 * Groups one metric's time-span rows with the chart built from them. Invalidate must run after
 * Items and Color are filled, and PlotModel stays null until it does. It gives every row the
 * darker selection color derived from Color and builds a new plot model over the rows. It then
 * names each series by position from the metric's non-tablet titles, so there must be a title for
 * every series.
 */
using System.Collections.Generic;
using RealTime.Enums;
using RealTime.Helpers;
using RealTime.Infrastructure.Extensions;
using RealTime.ViewModels.PlotModels;
using Xamarin.Forms;
using Core.Extensions;

namespace RealTime.ViewModels.DrillDown2
{
    public class DD2MetricModel
    {
        public DD2MetricModel()
        {
            Items = new List<DD2ItemViewModel>();
        }
    
        public long MetricId { get; set; }
        public MetricType MetricType { get; set; }
        public Color Color { get; set; }
        public Color SelectionColor => ColorHelper.GetDarkColor(Color);
        public IList<DD2ItemViewModel> Items { get; }
        public DD2MetricPlotModel PlotModel { get; private set; }

        public void Invalidate(bool isClockedInOnServerSide)
        {
            Items.ForEach(x =>
            {
                x.SelectionColor = SelectionColor;
            });
            PlotModel = new DD2MetricPlotModel(Items)
            {
                BaseColor = Color,
                SelectionColor = SelectionColor
            };
            var titles = MetricType.GetTitles(false, isClockedInOnServerSide);
            PlotModel.Series.ForEach((s, i) => s.Title = titles[i]);
        }
    }
}

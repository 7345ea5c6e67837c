/*
 * Rebuilds its row of chart frames whenever PlotModels is assigned. The old children are cleared,
 * and one unpadded Frame, CellWidth wide and holding a PlotFrameContent, is added for each plot
 * model.
 */
using System.Collections.Generic;
using Common.Helpers;
using Common.UI.Views;
using RealTime.ViewModels.PlotModels;
using Xamarin.Forms;

namespace RealTime.Views.DrillDown2
{
    /// <summary>
    /// A horizontal row of chart cards, one for each plot model; the selected card is scrolled into view.
    /// </summary>
    public class GraphScrollableCollectionView : ScrollableCollectionView
    {
        public static readonly BindableProperty PlotModelsProperty =
            BindingHelper.Create<GraphScrollableCollectionView, IEnumerable<MetricPlotModel>>(nameof(PlotModels), propertyChanged: PlotModelsChanged);

        public IEnumerable<MetricPlotModel> PlotModels
        {
            get => (IEnumerable<MetricPlotModel>)GetValue(PlotModelsProperty);
            set => SetValue(PlotModelsProperty, value);
        }

        /// <summary>
        /// Runs when the property value is replaced; adding or removing items in the same
        /// collection does not rebuild the row. A null value leaves the row empty. CellWidth is
        /// read at rebuild time, so a later change of width does not resize existing frames.
        /// </summary>
        private static void PlotModelsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (GraphScrollableCollectionView)bindable;
            view.ScrollViewContent.Children.Clear();

            foreach (var plotModel in view.PlotModels ?? new MetricPlotModel[0])
            {
                view.ScrollViewContent.Children.Add(new Frame
                {
                    Padding = 0,
                    WidthRequest = view.CellWidth,
                    Content = new PlotFrameContent(plotModel)
                });
            }
        }
    }
}

/*
 * Chart block that puts a custom legend above a non-interactive OxyPlot view of the given metric
 * model. Each legend entry takes its title and colour from one series. After each size allocation
 * the Y-axis tick count is set from the height. InvalidatePlotViewsModel removes the model from
 * the plot view, after which tick updates find no model and do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Extensions;
using Core.Extensions;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using RealTime.ViewModels.PlotModels;
using Xamarin.Forms;

namespace RealTime.Views.DrillDown2
{
    public class PlotFrameContent : StackLayout
    {
        public PlotFrameContent(MetricPlotModel plotModel)
        {
            Padding = 0.OnDevice(10);

            Children.Add(new CustomLegendView
            {
                Entries = plotModel?.Series.Select(s => new LegendEntryView
                {
                    Title = s.Title,
                    Color = GetSeriesColor(s),
                }).ToList(),
            });

            Children.Add(new PlotView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Model = plotModel,
                IsEnabled = false
            });
        }

        public void InvalidatePlotViewsModel()
        {
            var plotViews = Children.OfType<PlotView>();
            foreach (var plotView in plotViews)
            {
                // Only the views' Model references are cleared; the legend entries stay.
                plotView.Model = null;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // The tick count is recomputed each time the layout assigns a new size.
            SetupTicks(height);
        }

        private static Xamarin.Forms.Color GetSeriesColor(Series series)
        {
            // Line series use their line colour and rectangle bar series their fill colour. Any
            // other series falls back to its text colour, converted to a Xamarin colour.
            var color = series switch
            {
                LineSeries line => line.Color,
                RectangleBarSeries bar => bar.FillColor,
                _ => series.TextColor
            };
            return color.ToXamarinForms();
        }

        private void SetupTicks(double height)
        {
            if (height > 0)
            {
                // About one tick per 80 units of height, capped at 7: height 300 gives
                // ceiling(3.75) = 4 ticks, and height 600 gives 8, which is capped to 7.
                var numberOfTicks = Math.Min((int)Math.Ceiling(height / 80.0d), 7);
                // Reads the model back from the first plot view. If the model was cleared or is
                // not a MetricPlotModel, no ticks are set.
                var plotModel = (Children.OfType<PlotView>().FirstOrDefault())?.Model as MetricPlotModel;
                plotModel?.SetAxisYTicksNumber(numberOfTicks);
            }
        }

        private class CustomLegendView : StackLayout
        {
            public CustomLegendView()
            {
                Spacing = 30;
                // The thickness order is left, top, right, bottom: 10 above and 10 on the right.
                Padding = new Thickness(0, 10, 10, 0);
                Orientation = StackOrientation.Horizontal;
                HorizontalOptions = LayoutOptions.End;
            }

            /// <summary>
            /// Write-only property: each set appends the given entries after any existing children
            /// instead of replacing them.
            /// </summary>
            public IList<LegendEntryView> Entries
            {
                set => Children.AddRange(value);
            }
        }

        /// <summary>
        /// One legend row: a short coloured bar followed by the series title.
        /// </summary>
        private class LegendEntryView : StackLayout
        {
            private readonly BoxView _symbol;
            private readonly Common.UI.CustomControls.ExtendedLabel _label;

            public LegendEntryView()
            {
                _symbol = new BoxView
                {
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 30.OnDevice(40),
                    HeightRequest = 3.OnDevice(4)
                };

                _label = new Common.UI.CustomControls.ExtendedLabel
                {
                    Style = new Common.Resources.AppResources.LabelStyle
                    {
                        Text = Color.White,
                        FontSize = 18.OnDevice(27),
                        Font = Common.Resources.AppResources.FontType.Light
                    }
                };

                Spacing = 10;
                Orientation = StackOrientation.Horizontal;
                Children.Add(_symbol);
                Children.Add(_label);
            }

            public string Title
            {
                get => _label.Text;
                set => _label.Text = value;
            }

            /// <summary>
            /// The colour is stored on the bar symbol, not the label.
            /// </summary>
            public Color Color
            {
                get => _symbol.Color;
                set => _symbol.Color = value;
            }
        }
    }
}

/*
 * Builds an OxyPlot chart from metric values: actual values become bars centred on each value's
 * start time, and forecast values become a white curve drawn through a cubic spline. The values
 * are sorted by start time once and are shared by both series and by the Y-axis tick calculation.
 * Series and axes are added only when there is at least one value. The first axis added is the
 * date-time X axis and the last is the linear Y axis, which AxisX and AxisY rely on, and BaseColor
 * drives ChartColor, which recolors the bar fill after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Extensions;
using MathNet.Numerics;
using MathNet.Numerics.Interpolation;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using RealTime.Helpers;
using RealTime.Infrastructure.Metrics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Point = Xamarin.Forms.Point;
using ExtendedLinearAxis = RealTime.CustomContorls.ExtendedLinearAxis;
using Series = OxyPlot.Series.Series;

namespace RealTime.ViewModels.PlotModels
{
    public class MetricPlotModel : PlotModel
    {
        private const int NumberOfInterpolationPoints = 300;
        private const double DateTimeAxisEpsilon = 0.00001;

        private readonly IList<IMetricValue> _metricValues;

        private Color _baseColor;
        private Color _chartColor;

        public MetricPlotModel(IEnumerable<IMetricValue> metricValues)
        {
            // Ascending time order is needed by the neighbour search in GetInterpolatedSeries,
            // which takes the last point left of x and the first point right of it.
            _metricValues = metricValues.OrderBy(m => m.StartDateTime).ToList();

            // Created before any color is set, because the ChartColor setter writes to
            // ActualSeries.
            ActualSeries = GetActualSeries();

            TextColor = OxyColors.White;
            PlotAreaBorderColor = OxyColors.Transparent;
            IsLegendVisible = false;

            // With no values nothing is added, so AxisX and AxisY would return null; ConfigAxes is
            // called only inside this branch.
            if (IsRenderingAvailable)
            {
                Series.Add(ActualSeries);
                Series.Add(GetForecastedSeries());
                Axes.Add(new DateTimeAxis
                {
                    TicklineColor = OxyColors.White,
                });
                Axes.Add(new ExtendedLinearAxis
                {
                    TicklineColor = OxyColors.White
                });
                ConfigAxes();
            }
        }

        public Color BaseColor
        {
            get => _baseColor;
            set
            {
                _baseColor = value;
                // A lighter variant of the base color becomes the bar color.
                ChartColor = ColorHelper.GetLightColor(value);
            }
        }

        public Color ChartColor
        {
            get => _chartColor;
            set
            {
                _chartColor = value;
                // Only the fill is updated; the bars are drawn with zero stroke thickness.
                ActualSeries.FillColor = _chartColor.ToOxyColor();
            }
        }

        protected RectangleBarSeries ActualSeries { get; }

        protected Axis AxisX => Axes?.FirstOrDefault();

        protected Axis AxisY => Axes?.LastOrDefault();

        /// <summary>
        /// False when the list is null or empty.
        /// </summary>
        protected bool IsRenderingAvailable => (_metricValues?.Any()).GetValueOrDefault();

        public void SetAxisYTicksNumber(int ticksNumber)
        {
            if ((ticksNumber > 1) && IsRenderingAvailable)
            {
                // The bounds cover both actual and forecast values. For example, values spanning 2
                // to 14 with ticksNumber 4 give range 12 and MajorStep 4, which is three
                // intervals. A zero range (all values equal) leaves the step unchanged, and a
                // ticksNumber of 1 or less is ignored, since it would divide by zero or give a
                // negative step.
                var max = _metricValues.Max(m => Math.Max(m.ActualValue, m.ForecastValue));
                var min = _metricValues.Min(m => Math.Min(m.ActualValue, m.ForecastValue));

                var range = max - min;
                if (range > 0)
                {
                    AxisY.MajorStep = (double) range / (ticksNumber - 1);
                }
            }
        }

        protected virtual void ConfigAxes()
        {
            ApplyToAxes(axis =>
            {
                axis.IsZoomEnabled = false;
                axis.IsPanEnabled = false;
            });

            // Adds extra padding to the X axis on Android only.
            if (Device.RuntimePlatform == Device.Android)
            {
                AxisX.MinimumPadding = 0.03;
            }
        }

        protected void ApplyToAxes(Action<Axis> action)
        {
            Axes.ForEach(action);
        }

        private static FunctionSeries GetInterpolatedSeries(IList<Point> valuesOnGrid)
        {
            var xs = valuesOnGrid.Select(p => p.X).ToList();
            var ys = valuesOnGrid.Select(p => p.Y).ToList();

            // A spline needs at least two points; with a single point the curve falls back to that
            // point's Y.
            var interpolation = xs.Count > 1 ? Interpolate.CubicSpline(xs, ys) : null;

            return new FunctionSeries(
                x =>
                {
                    // The epsilon lets x match grid points, including the endpoints xs.Min and
                    // xs.Max, despite floating-point error, so Last and First always find a
                    // neighbour within the sampled range.
                    var left = valuesOnGrid.Last(p => p.X <= x + DateTimeAxisEpsilon);
                    var right = valuesOnGrid.First(p => x <= p.X + DateTimeAxisEpsilon);

                    var leftY = left.Y;
                    var y = interpolation?.Interpolate(x) ?? leftY;
                    var rightY = right.Y;

                    // When the two surrounding grid points have the same Y within epsilon, the
                    // flat value is drawn instead of the spline, so the curve does not bulge
                    // between equal forecasts; neighbours of 5 and 5 give 5 whatever the spline
                    // says.
                    return Math.Abs(leftY - rightY) < DateTimeAxisEpsilon ? leftY : y;
                },
                xs.Min(),
                xs.Max(),
                NumberOfInterpolationPoints);
        }

        private RectangleBarSeries GetActualSeries()
        {
            // Each bar spans from 20 minutes before to 20 minutes after the start time, in
            // DateTimeAxis units, and rises from 0 to the actual value.
            var bars = _metricValues.Select(m => new RectangleBarItem(
                DateTimeAxis.ToDouble(m.StartDateTime.AddMinutes(-20)),
                0,
                DateTimeAxis.ToDouble(m.StartDateTime.AddMinutes(20)),
                (double) m.ActualValue));

            // ChartColor still holds its default here; the visible color arrives later through
            // BaseColor or ChartColor.
            var series = new RectangleBarSeries
            {
                Title = MobileResources.HeaderActualTitle,
                StrokeThickness = 0,
                FillColor = ChartColor.ToOxyColor(),
                StrokeColor = ChartColor.ToOxyColor()
            };

            series.Items.AddRange(bars);

            return series;
        }

        private Series GetForecastedSeries()
        {
            var valuesOnGrid = _metricValues.Select(m => new Point(
                    DateTimeAxis.ToDouble(m.StartDateTime), (double) m.ForecastValue))
                .ToList();

            var series = GetInterpolatedSeries(valuesOnGrid);

            series.Title = MobileResources.HeaderForecastTitle;
            series.Color = OxyColors.White;

            return series;
        }
    }
}

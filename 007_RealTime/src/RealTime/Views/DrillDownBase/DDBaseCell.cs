/*
 * Builds one grid row with a label for each name in Columns, weighting the columns by the
 * subclass's Proportions as star widths. Each label is bound by index to the matching property
 * name, so Columns, Proportions and the label array have to line up. Initialize creates the grid
 * and the labels, BuildLayout places them, and ApplyStyles and SetBindings walk the same array, so
 * Initialize must come first.
 */
using Common.UI.CustomControls;
using RealTime.ViewModels.DrillDownBase;
using Xamarin.Forms;

namespace RealTime.Views.DrillDownBase
{
    /// <summary>
    /// A row of a drill-down list: location or time, actual, forecast and delta of a <see cref="DDBaseItemViewModel"/>.
    /// </summary>
    public abstract class DDBaseCell : BaseCell
    {
        /// <summary>
        /// The order fixes the column order and matches the indices in ListIndex. Each name is both
        /// a binding path and part of its label's AutomationId.
        /// </summary>
        private static readonly string[] Columns =
        {
            nameof(DDBaseItemViewModel.LocationTimeString),
            nameof(DDBaseItemViewModel.ActualString),
            nameof(DDBaseItemViewModel.ForecastString),
            nameof(DDBaseItemViewModel.DeltaString)
        };

        private ExtendedLabel[] _labels;
        private Grid _grid;

        protected DDBaseCell() : base(null)
        {
        }

        /// <summary>
        /// Needs at least one weight per column, because a shorter array throws in Initialize. For
        /// example, DD2Cell's 0.22, 0.26, 0.26, 0.26 give the first column 22% of the width inside
        /// the padding.
        /// </summary>
        protected abstract double[] Proportions { get; }

        /// <summary>
        /// Applies only to the first column; the value columns are always end-aligned.
        /// </summary>
        protected virtual TextAlignment FirstColumnTextHorizontalAlignment => TextAlignment.Center;

        protected override void Initialize()
        {
            base.Initialize();

            _labels = new ExtendedLabel[Columns.Length];
            _grid = new Grid
            {
                ColumnSpacing = 0,
                Padding = new Thickness(Common.Resources.AppResources.Constants.HorizontalPadding, 0),
                HeightRequest = RealTime.Resources.AppResources.Constants.ListViewGroupHeaderHeight
            };

            for (var i = 0; i < Columns.Length; i++)
            {
                _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Proportions[i], GridUnitType.Star) });
                _labels[i] = new ExtendedLabel($"{GetType().Name}__{Columns[i]}Label")
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = i == 0 ? FirstColumnTextHorizontalAlignment : TextAlignment.End,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
            }
        }

        protected override void BuildLayout()
        {
            base.BuildLayout();

            for (var i = 0; i < Columns.Length; i++)
            {
                _grid.Children.Add(_labels[i], i, 0);
            }

            View = _grid;
        }

        protected override void ApplyStyles()
        {
            base.ApplyStyles();

            foreach (var label in _labels)
            {
                label.Style = RealTime.Resources.AppResources.Styles.ListViewItemLabelStyle;
            }
        }

        protected override void SetBindings()
        {
            base.SetBindings();

            for (var i = 0; i < Columns.Length; i++)
            {
                _labels[i].SetBinding(Label.TextProperty, Columns[i]);
            }

            // Background and visibility are set on the grid, so they cover all four columns of the
            // row at once.
            _grid.SetBinding(VisualElement.BackgroundColorProperty, nameof(DDBaseItemViewModel.CellBackgroundColor));
            _grid.SetBinding(VisualElement.IsVisibleProperty, nameof(DDBaseItemViewModel.IsVisible));
        }
    }
}

/*
 * Builds a header grid of four tappable columns, weighted by the subclass's Proportions. Each
 * column is a horizontal stack of a title label and a sort icon, with a tap recognizer on the
 * stack. Every binding path is built from the column key. For example, "Actual" gives
 * HeaderViewModel.ActualTitle, HeaderViewModel.ActualIcon, HeaderViewModel.IsActualIconVisible and
 * HeaderViewModel.ActualSortCommand, so the header view model needs those four members for each
 * key. The arrays are filled in Initialize and then used by BuildLayout, ApplyStyles and
 * SetBindings.
 */
using Common.Infrastructure.Extensions;
using Common.UI.CustomControls;
using Common.UI.Views;
using RealTime.ViewModels.DrillDownBase;
using Xamarin.Forms;

namespace RealTime.Views.DrillDownBase
{
    /// <summary>
    /// The header of a drill-down list: each column's title with its sort arrow; a tap on a column sorts by it.
    /// Binds to the page view model's <see cref="DDBaseViewModel.HeaderViewModel"/>.
    /// </summary>
    public abstract class DDBaseHeader : BaseView
    {
        /// <summary>
        /// These spellings have to match the header view model's member names. Their order, the
        /// same as in ListIndex, sets the column order.
        /// </summary>
        private static readonly string[] Columns = { "LocationTime", "Actual", "Forecast", "Delta" };

        /// <summary>
        /// The arrays are sized from Columns when the view is constructed, so Initialize can fill
        /// them by index.
        /// </summary>
        private readonly ExtendedLabel[] _titleLabels = new ExtendedLabel[Columns.Length];
        private readonly Image[] _sortIcons = new Image[Columns.Length];
        private readonly TapGestureRecognizer[] _sortRecognizers = new TapGestureRecognizer[Columns.Length];
        private Grid _grid;

        protected abstract double[] Proportions { get; }

        /// <summary>
        /// Applies only to the first column's stack; the other stacks are end-aligned.
        /// </summary>
        protected virtual LayoutOptions FirstColumnTextHorisontalAlignment => LayoutOptions.Center;

        public override void Initialize()
        {
            base.Initialize();

            _grid = new Grid { ColumnSpacing = 0, Padding = new Thickness(Common.Resources.AppResources.Constants.HorizontalPadding, 8.DeviceValue()) };

            for (var i = 0; i < Columns.Length; i++)
            {
                _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Proportions[i], GridUnitType.Star) });
                _titleLabels[i] = new ExtendedLabel($"{GetType().Name}__{Columns[i]}TitleLabel") { VerticalTextAlignment = TextAlignment.Center };
                // The icons get a fixed height scaled by DeviceValue.
                _sortIcons[i] = new Image { AutomationId = $"{GetType().Name}__{Columns[i]}SortIcon", HeightRequest = 10.DeviceValue() };
                _sortRecognizers[i] = new TapGestureRecognizer();
            }
        }

        public override void BuildLayout()
        {
            base.BuildLayout();

            for (var i = 0; i < Columns.Length; i++)
            {
                // The recognizer sits on the stack, so a tap on a column's title or its icon runs
                // that column's sort command.
                _grid.Children.Add(new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 4,
                    HorizontalOptions = i == 0 ? FirstColumnTextHorisontalAlignment : LayoutOptions.End,
                    Children = { _titleLabels[i], _sortIcons[i] },
                    GestureRecognizers = { _sortRecognizers[i] }
                }, i, 0);
            }

            Content = _grid;
        }

        public override void ApplyStyles()
        {
            base.ApplyStyles();

            foreach (var label in _titleLabels)
            {
                label.Style = RealTime.Resources.AppResources.Styles.ListViewHeaderLabelStyle;
            }
        }

        public override void SetBindings()
        {
            base.SetBindings();

            for (var i = 0; i < Columns.Length; i++)
            {
                // The paths resolve through the view's binding context, the page view model, to
                // its HeaderViewModel.
                var prefix = $"{nameof(DDBaseViewModel.HeaderViewModel)}.";
                _titleLabels[i].SetBinding(Label.TextProperty, $"{prefix}{Columns[i]}Title");
                _sortIcons[i].SetBinding(Image.SourceProperty, $"{prefix}{Columns[i]}Icon");
                _sortIcons[i].SetBinding(IsVisibleProperty, $"{prefix}Is{Columns[i]}IconVisible");
                _sortRecognizers[i].SetBinding(TapGestureRecognizer.CommandProperty, $"{prefix}{Columns[i]}SortCommand");
            }
        }
    }
}

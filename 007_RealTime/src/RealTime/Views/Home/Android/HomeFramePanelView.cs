/*
 * Lays out one page of home metric tiles as a Grid filled row by row, with an add button in the
 * next cell while the page has room. A change to any bindable property except the two paddings and
 * MoveCommand throws the grid away and builds a new one from the current models, mode and
 * commands. In edit mode each tile sits beside a colour button and a remove button, and a long
 * press on one tile followed by a tap on another reports a move through MoveCommand; the picked-up
 * position is kept in _draggedOrderNumber between the two gestures.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Common.Helpers;
using Common.UI.CustomControls;
using RealTime.ViewModels.Home;
using Xamarin.Forms;

namespace RealTime.Views.Home.Android
{
    /// <summary>
    /// One frame of the Android home carousel: a grid of metric tiles, each with its name and today's value, and
    /// a slot that adds metrics while there is room. A tap opens the metric's drill-down, a long press its hourly
    /// view; in edit mode a tile can be moved, removed or recoloured. On a device HomeFramePanelViewRenderer draws it.
    /// </summary>
    public class HomeFramePanelView : ContentView
    {
        #region Bindable properties

        /// <summary>
        /// Read as (rows, columns), default 5 rows of 2; the product caps when the add slot
        /// appears, so with (5, 2) it shows only while fewer than 10 models are bound.
        /// </summary>
        public static readonly BindableProperty GridSizeProperty = BindingHelper.Create<HomeFramePanelView, (int, int)>(nameof(GridSize), (5, 2), Rebuild);
        public static readonly BindableProperty TopPaddingProperty = BindingHelper.Create<HomeFramePanelView, double>(nameof(TopPadding));
        public static readonly BindableProperty BottomPaddingProperty = BindingHelper.Create<HomeFramePanelView, double>(nameof(BottomPadding));
        public static readonly BindableProperty MetricModelsProperty = BindingHelper.Create<HomeFramePanelView, IList<HomeMetricModel>>(nameof(MetricModels), null, Rebuild);
        public static readonly BindableProperty EditModeEnabledProperty = BindingHelper.Create<HomeFramePanelView, bool>(nameof(EditModeEnabled), false, Rebuild);
        public static readonly BindableProperty DeleteCommandProperty = BindingHelper.Create<HomeFramePanelView, ICommand>(nameof(DeleteCommand), null, Rebuild);
        public static readonly BindableProperty AddCommandProperty = BindingHelper.Create<HomeFramePanelView, ICommand>(nameof(AddCommand), null, Rebuild);
        public static readonly BindableProperty TapCommandProperty = BindingHelper.Create<HomeFramePanelView, ICommand>(nameof(TapCommand), null, Rebuild);
        public static readonly BindableProperty LongPressCommandProperty = BindingHelper.Create<HomeFramePanelView, ICommand>(nameof(LongPressCommand), null, Rebuild);
        /// <summary>
        /// No rebuild callback: it is read only when a drop happens, so a new value applies at the
        /// next drop.
        /// </summary>
        public static readonly BindableProperty MoveCommandProperty = BindingHelper.Create<HomeFramePanelView, ICommand>(nameof(MoveCommand));
        public static readonly BindableProperty ChangeColorCommandProperty = BindingHelper.Create<HomeFramePanelView, ICommand>(nameof(ChangeColorCommand), null, Rebuild);

        #endregion

        #region Properties

        public (int, int) GridSize { get => ((int, int))GetValue(GridSizeProperty); set => SetValue(GridSizeProperty, value); }
        public double TopPadding { get => (double)GetValue(TopPaddingProperty); set => SetValue(TopPaddingProperty, value); }
        public double BottomPadding { get => (double)GetValue(BottomPaddingProperty); set => SetValue(BottomPaddingProperty, value); }
        public IList<HomeMetricModel> MetricModels { get => (IList<HomeMetricModel>)GetValue(MetricModelsProperty); set => SetValue(MetricModelsProperty, value); }
        public bool EditModeEnabled { get => (bool)GetValue(EditModeEnabledProperty); set => SetValue(EditModeEnabledProperty, value); }
        public ICommand DeleteCommand { get => (ICommand)GetValue(DeleteCommandProperty); set => SetValue(DeleteCommandProperty, value); }
        public ICommand AddCommand { get => (ICommand)GetValue(AddCommandProperty); set => SetValue(AddCommandProperty, value); }
        public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }
        public ICommand LongPressCommand { get => (ICommand)GetValue(LongPressCommandProperty); set => SetValue(LongPressCommandProperty, value); }
        public ICommand MoveCommand { get => (ICommand)GetValue(MoveCommandProperty); set => SetValue(MoveCommandProperty, value); }
        public ICommand ChangeColorCommand { get => (ICommand)GetValue(ChangeColorCommandProperty); set => SetValue(ChangeColorCommandProperty, value); }
        public bool IsDetailedMode { get; set; }

        #endregion

        /// <summary>
        /// Order number of the tile picked up by a long press in edit mode, null when none is held;
        /// a rebuild leaves it as it is, and Drop clears it.
        /// </summary>
        private int? _draggedOrderNumber;

        #region Methods

        /// <summary>
        /// Shared by every property that registers it, so setting several of them in a row rebuilds
        /// the grid once per change.
        /// </summary>
        private static void Rebuild(BindableObject bindable, object oldValue, object newValue)
        {
            ((HomeFramePanelView)bindable).BuildTiles();
        }

        private void BuildTiles()
        {
            var (rows, columns) = GridSize;
            var grid = new Grid { RowSpacing = 4, ColumnSpacing = 4 };
            var index = 0;

            // A null list acts as an empty one, leaving just the add button at column 0, row 0
            // when rows times columns is above 0.
            foreach (var model in MetricModels ?? new List<HomeMetricModel>())
            {
                var tile = new ExtendedButton($"{GetType().Name}_metricFrame")
                {
                    Text = $"{model.Subtitle}: {model.Title}",
                    BackgroundColor = model.Color,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Command = TapCommand,
                    CommandParameter = model.MetricId,
                    LongTapCommand = LongPressCommand,
                    LongTapCommandParameter = model.MetricId
                };
                // Edit mode replaces both gestures, so TapCommand and LongPressCommand are not
                // run; moves and removal use the order number, while taps, long presses and colour
                // changes send the metric id.
                if (EditModeEnabled)
                {
                    // as the renderer's drag and drop: a long press picks a tile up, a tap on another drops it there
                    var orderNumber = model.OrderNumber;
                    tile.LongTapCommand = new Command(() => _draggedOrderNumber = orderNumber);
                    tile.Command = new Command(() => Drop(orderNumber));
                }

                var frame = EditModeEnabled
                    ? new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            tile,
                            new ExtendedButton($"{GetType().Name}_colorButton") { BackgroundColor = model.Color, Command = ChangeColorCommand, CommandParameter = model.MetricId },
                            new ExtendedButton($"{GetType().Name}_removeButton") { ImageSource = "Image_Remove_Frame", Command = DeleteCommand, CommandParameter = model.OrderNumber }
                        }
                    }
                    : (View)tile;
                // Cells fill row by row: with 2 columns, index 2 lands at column 0, row 1; models
                // past rows times columns are still added, in further rows.
                grid.Children.Add(frame, index % columns, index / columns);
                index++;
            }

            // With 7 models in (5, 2), the add button goes to index 7, which is column 1, row 3.
            if (index < rows * columns)
            {
                grid.Children.Add(new ExtendedButton($"{GetType().Name}_addFrame") { Text = MobileResources.EditMetricsPageTitle, Command = AddCommand }, index % columns, index / columns);
            }

            Content = grid;
        }

        /// <summary>
        /// A move is reported only when a tile is held and differs from the target: holding 3 and
        /// tapping 5 sends PositionMoved 3 and PositionInsert 5; a tap with nothing held, or on the
        /// held tile itself, only clears the hold.
        /// </summary>
        private void Drop(int orderNumber)
        {
            if (_draggedOrderNumber is int moved && moved != orderNumber)
            {
                MoveCommand?.Execute(new FrameMoveArgs { PositionMoved = moved, PositionInsert = orderNumber });
            }

            _draggedOrderNumber = null;
        }

        #endregion
    }
}

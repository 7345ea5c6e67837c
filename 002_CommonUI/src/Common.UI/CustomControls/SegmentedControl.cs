/*
 * Draws a row of tappable bordered segments, one per view model in ItemsSource, and keeps at most
 * one of them selected. Setting ItemsSource rebuilds the grid. Each segment binds its text and a
 * two-way IsSelected to its view model. When a segment becomes selected, the control's handler
 * clears IsSelected on the others, which also flows back to their view models. The first and last
 * segments get rounded outer corners.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Helpers;
using Common.UI.ViewModels;
using Common.UI.Views;
using Common.Resources;
using Xamarin.Forms;
using static Common.Infrastructure.Extensions.DeviceExtensions;
using static Common.Resources.AppResources;
using Xamarin.Forms.Internals;
using Common.UI.Enums;

namespace Common.UI.CustomControls
{
    public class SegmentedControl : ContentView
    {
        #region Public fields

        /// <summary>
        /// The change callback rebuilds the segments each time a new list is assigned. Changes made
        /// inside the same list instance do not go through this callback.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindingHelper.Create<SegmentedControl, IList<SegmentedItemViewModel>>(
                nameof(ItemsSource),
                new List<SegmentedItemViewModel>(),
                (bindableObject, oldValue, newValue) =>
                {
                    if (bindableObject is SegmentedControl seg)
                    {
                        seg.FillOptions();
                    }

                    return;
                });
        private static readonly float CornersRadius = 4.DeviceValue();
        #region props 

        public IList<SegmentedItemViewModel> ItemsSource
        {
            get => (IList<SegmentedItemViewModel>)GetValue(ItemsSourceProperty);

            set => SetValue(ItemsSourceProperty, value);
        }
        #endregion
        #endregion
        #region Protected and Private Fields
        private Grid _optionsGrid;
        #endregion
        #region Ctor

        /// <summary>
        /// A width given here fixes each segment's width and switches the columns to Auto; null
        /// lets the segments share the width equally through star columns.
        /// </summary>
        public SegmentedControl(double? itemWidthRequest = null)
        {
            ItemWidthRequest = itemWidthRequest;
            BuildLayout();
        }
        #endregion
        #region Private properties

        private double? ItemWidthRequest { get; }
        #endregion
        #region Private Methods

        private void BuildLayout()
        {
            _optionsGrid = new Grid
            {
                HeightRequest = 30.DeviceValue(),
                ColumnSpacing = 0,
                BackgroundColor = Color.Transparent
            };

            Content = _optionsGrid;
        }

        /// <summary>
        /// Handlers are detached before the old segments are dropped, so removed views no longer
        /// call into this control. The segment views are built lazily by Select when AddHorizontal
        /// enumerates them, and each goes into the next column.
        /// </summary>
        private void FillOptions()
        {
            _optionsGrid.Children.ForEach(v => v.PropertyChanged -= ItemPropertyChangedHandler);
            _optionsGrid.Children.Clear();
            _optionsGrid.ColumnDefinitions.Clear();
            var items = ItemsSource.Select((vm, n) =>
            {
                // Segments after the first overlap the previous one by 1 through a negative left
                // margin, so neighbouring 1-wide borders form a single line. For the same reason
                // they are requested 1 wider: with a width of 80, the first is 80 and the rest are
                // 81.
                var divider = n == 0 ? 0 : -1;
                return new ItemView(BackgroundColor)
                {
                    Margin = new Thickness { Left = divider },
                    BindingContext = vm,
                    WidthRequest = ItemWidthRequest == null ? -1 : ItemWidthRequest.Value + (n == 0 ? 0 : 1),
                    AutomationId = $"{GetType().Name}_Option_{n}",
                    Position = n == 0
                        ? ItemView.ItemPosition.Left
                        : n == ItemsSource.Count - 1
                            ? ItemView.ItemPosition.Right
                            : ItemView.ItemPosition.Default
                };
            });
            _optionsGrid.Children.AddHorizontal(items);
            _optionsGrid.Children.ForEach(v => v.PropertyChanged += ItemPropertyChangedHandler);
            // Adds one column per segment: star columns when no width was requested, otherwise
            // Auto columns sized to each segment.
            _optionsGrid.Children.Select(x => new ColumnDefinition { Width = ItemWidthRequest == null ? new GridLength(1, GridUnitType.Star) : GridLength.Auto })
                .ForEach(cd => _optionsGrid.ColumnDefinitions.Add(cd));
        }

        /// <summary>
        /// Keeps a single selection. Clearing the other segments raises this handler again, but
        /// with IsSelected false, so it does nothing more.
        /// </summary>
        private void ItemPropertyChangedHandler(object s, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ItemView.IsSelectedProperty.PropertyName)
            {
                var currentView = s as ItemView;
                if (currentView is { IsSelected: true })
                {
                    _optionsGrid.Children
                        .OfType<ItemView>()
                        .Where(v => v != s)
                        .ForEach(v => v.IsSelected = false);
                }
            }
        }
        #endregion
        #region innner classes
        /// <summary>
        /// The background colour is taken from the control when the segments are built, so later
        /// changes to the control's BackgroundColor reach only segments built after the change.
        /// </summary>
        private class ItemView : Common.UI.CustomControls.ExtendedFrame
        {
            public static readonly BindableProperty IsSelectedProperty =
                BindingHelper.Create<ItemView, bool>(
                    nameof(IsSelected),
                    false);
            private readonly Label _label;
            private readonly Color _backgroundColor;

            public ItemView(Color backgroundColor)
            {
                _backgroundColor = backgroundColor;
                var label = new ExtendedLabel
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    Style = AppResources.Styles.SegmentedControlStyle
                };
                _label = label;
                Content = label;
                BorderWidth = 1;
                BorderColor = AppResources.Colors.Teal400;
                Padding = 0;
                BackgroundColor = _backgroundColor;
                // Tapping only sets IsSelected to true; tapping a segment that is already selected
                // changes nothing, so a selection cannot be cleared by tapping.
                GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() =>
                    {
                        IsSelected = true;
                    })
                });
                SetBindings();
            }

            public bool IsSelected
            {
                get => (bool)GetValue(IsSelectedProperty);
                set => SetValue(IsSelectedProperty, value);
            }

            public ItemPosition Position { set => SetCorners(value); }

            private SegmentedItemViewModel ViewModel => BindingContext as SegmentedItemViewModel;

            /// <summary>
            /// Swaps the colours when the selection changes: a selected segment gets a teal fill
            /// with white text, an unselected one the stored background with teal text.
            /// </summary>
            protected override void OnPropertyChanged(string propertyName = null)
            {
                base.OnPropertyChanged(propertyName);
                if (propertyName == IsSelectedProperty.PropertyName)
                {
                    BackgroundColor = IsSelected ? AppResources.Colors.Teal400 : _backgroundColor;
                    _label.TextColor = IsSelected ? Color.White : AppResources.Colors.Teal400;
                }
            }

            private void SetBindings()
            {
                _label.SetBinding(Label.TextProperty, nameof(SegmentedItemViewModel.Text));
                // The binding is TwoWay, so a tap-driven selection, and the deselection of the
                // others, is written back to each view model.
                this.SetBinding(IsSelectedProperty, nameof(SegmentedItemViewModel.IsSelected), BindingMode.TwoWay);
            }

            /// <summary>
            /// Only the outer ends are rounded, with CornersRadius; the default case sets all
            /// corners to radius 0, which keeps inner segments square.
            /// </summary>
            private void SetCorners(ItemPosition itemPosition)
            {
                switch (itemPosition)
                {
                    case ItemPosition.Left:
                        CustomCorners = (ViewCorners.TopLeft | ViewCorners.BottomLeft, CornersRadius);
                        break;
                    case ItemPosition.Right:
                        CustomCorners = (ViewCorners.TopRight | ViewCorners.BottomRight, CornersRadius);
                        break;
                    default:
                        CustomCorners = (ViewCorners.AllCorners, 0);
                        break;
                }
            }
            #region Nested types

            public enum ItemPosition
            {
                Default,
                Left,
                Right
            }
            #endregion
        }

        #endregion
    }
}

/*
 * Builds a screen for stepping down a hierarchy of nodes and showing the locations of the chosen
 * node, with a Calculate button pinned to the bottom. Initialize creates every control,
 * BuildLayout places them, ApplyStyles and SetBindings then style them and wire them to
 * ChooseNodeViewModel, so Initialize has to run before the other three. The page mirrors the view
 * model's CurrentLevel and IsLocationListCollapsed in its own bindable properties. A change to
 * CurrentLevel rebuilds the node rows at the top of the scrolling content. A change to
 * IsLocationListCollapsed resizes the location list frame and shows or hides its collapse bars.
 */
using Common.Helpers;
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Core.Extensions;
using static RealTime.Resources.AppResources;
using RealTime.ViewModels.ChooseNode;
using RealTime.Views.ChooseNode;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Colors = Common.Resources.AppResources.Colors;
using Styles = RealTime.Resources.AppResources.Styles;
using Xamarin.Forms;

namespace RealTime.Pages
{
    /// <summary>
    /// Node rows and sub-node rows are inserted into _contentStackLayout ahead of its two fixed
    /// children, _locationsLabel and _locationListFrame. That keeps the locations section below the
    /// hierarchy however many rows are added.
    /// </summary>
    public class ChooseNodePage : BasePage<ChooseNodeViewModel>
    {

        #region -- Private constant fields --

        /// <summary>
        /// Each size is one of two values chosen by DeviceExtensions.OnDevice; the first value is
        /// used in the worked numbers below.
        /// </summary>
        private static readonly int CalculateButtonHeight = DeviceExtensions.OnDevice(45, 54);
        private static readonly int ContentPadding = DeviceExtensions.OnDevice(20, 40);

        /// <summary>
        /// These three sizes shape the expand and collapse bars laid over the location list.
        /// </summary>
        private static readonly int ExpandImageHeight = DeviceExtensions.OnDevice(8, 12);
        private static readonly int ExpandLabelHeight = DeviceExtensions.OnDevice(20, 28);
        private static readonly int ExpandPadding = DeviceExtensions.OnDevice(5, 8);

        #endregion

        #region -- Private fields --

        private ExtendedButton _calculateButton;
        private ExtendedLabel _locationsLabel;
        private ExtendedLabel _expandLabel, _collapseTopLabel, _collapseBottomLabel;
        private Image _expandImage, _collapseTopImage, _collapseBottomImage;
        private StackLayout _contentStackLayout, _expandStackLayout, _collapseTopStackLayout, _collapseBottomStackLayout;
        private RelativeLayout _locationsRelativeLayout;
        private ScrollView _scrollView;
        private ExtendedListView _locationsListView;
        private Frame _locationListFrame;

        private TapGestureRecognizer _expandGestureRecognizer, _collapseTopGestureRecognizer,
            _collapseBottomGestureRecognizer;
        /// <summary>
        /// CurrentLevel as of the last rebuild; it starts at 0, so the first rebuild keeps no
        /// existing rows.
        /// </summary>
        private int _previousLevel;

        #endregion

        #region -- Private static properties --

        /// <summary>
        /// Height of one bar plus the gap below it, 20 + 8 + 5 = 33 with the first values. It is
        /// used both to place the bottom bars and to grow the frame for each visible collapse bar.
        /// </summary>
        private static int ExpandLayoutHeight => ExpandLabelHeight + ExpandImageHeight + ExpandPadding;

        #endregion

        #region -- Public static fields --

        /// <summary>
        /// Bound to the view model's CurrentLevel in SetBindings; OnPropertyChanged rebuilds the
        /// node rows when it changes.
        /// </summary>
        public static readonly BindableProperty CurrentLevelProperty = BindingHelper.Create<ChooseNodePage, int>(
            nameof(CurrentLevel));

        /// <summary>
        /// Bound to the view model's IsLocationListCollapsed; OnPropertyChanged recomputes the
        /// location frame when it changes.
        /// </summary>
        public static readonly BindableProperty IsLocationListCollapsedProperty = BindingHelper.Create<ChooseNodePage, bool>(
            nameof(IsLocationListCollapsed));

        #endregion

        #region -- Public properties --

        public int CurrentLevel
        {
            get => (int)GetValue(CurrentLevelProperty);
            set => SetValue(CurrentLevelProperty, value);
        }

        public bool IsLocationListCollapsed
        {
            get => (bool)GetValue(IsLocationListCollapsedProperty);
            set => SetValue(IsLocationListCollapsedProperty, value);
        }

        #endregion

        #region -- Constructor --

        public ChooseNodePage() : base(true, false)
        {
        }

        #endregion

        #region -- Overrides --

        /// <summary>
        /// Creates the controls and nests the static tree: scroll view, content stack, then the
        /// locations label and the frame that holds the list and its bars.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            this._calculateButton = new ExtendedButton
            {
                AutomationId = $"{GetType().Name}__{nameof(this._calculateButton)}",
                Text = MobileResources.CalculateButtonText,
                CustomCornerRadius = 0
            };

            // The list neither scrolls nor takes input, because the outer ScrollView does the
            // scrolling. UpdateLocationListFrame sizes it to show every row at the fixed
            // RowHeight.
            this._locationsListView = new ExtendedListView(ListViewCachingStrategy.RecycleElement)
            {
                AutomationId = $"{GetType().Name}__{nameof(this._locationsListView)}",
                ItemTemplate = new DataTemplate(typeof(ChooseNodeLocationItemCell)),
                ScrollEnabled = false,
                IsEnabled = false,
                RowHeight = RealTime.Resources.AppResources.Constants.LocationsItemHeight
            };

            this._expandGestureRecognizer = new TapGestureRecognizer();
            this._collapseTopGestureRecognizer = new TapGestureRecognizer();
            this._collapseBottomGestureRecognizer = new TapGestureRecognizer();

            this._expandLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__{nameof(this._expandLabel)}",
                HorizontalTextAlignment = TextAlignment.Center,
                Text = MobileResources.ShowAllLocationButton,
                TextColor = Color.White,
                HeightRequest = ExpandLabelHeight
            };

            this._collapseTopLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__{nameof(this._collapseTopLabel)}",
                HorizontalTextAlignment = TextAlignment.Center,
                Text = MobileResources.CollapseLocationsLabel,
                TextColor = Color.White,
                HeightRequest = ExpandLabelHeight
            };

            this._collapseBottomLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__{nameof(this._collapseBottomLabel)}",
                HorizontalTextAlignment = TextAlignment.Center,
                Text = MobileResources.CollapseLocationsLabel,
                TextColor = Color.White,
                HeightRequest = ExpandLabelHeight
            };

            this._expandImage = new Image
            {
                AutomationId = $"{GetType().Name}__{nameof(this._expandImage)}",
                HeightRequest = ExpandImageHeight,
                VerticalOptions = LayoutOptions.End,
                Source = ImageSourceHelper.GetImageSource("show_locations_icon", "Hierarchy")
            };

            this._collapseTopImage = new Image
            {
                AutomationId = $"{GetType().Name}__{nameof(this._collapseTopImage)}",
                HeightRequest = ExpandImageHeight,
                VerticalOptions = LayoutOptions.Start,
                Source = ImageSourceHelper.GetImageSource("collapse_locations_icon", "Hierarchy")
            };

            this._collapseBottomImage = new Image
            {
                AutomationId = $"{GetType().Name}__{nameof(this._collapseBottomImage)}",
                HeightRequest = ExpandImageHeight,
                VerticalOptions = LayoutOptions.Start,
                Source = ImageSourceHelper.GetImageSource("collapse_locations_icon", "Hierarchy")
            };

            // The expand bar and the two collapse bars each carry their own tap recognizer, and
            // SetBindings binds those recognizers to the view model's commands.
            this._expandStackLayout = new StackLayout
            {
                AutomationId = $"{GetType().Name}__{nameof(this._expandStackLayout)}",
                BackgroundColor = Colors.Navi800.MultiplyAlpha(0.7843137254901961),
                Children = {this._expandLabel, this._expandImage},
                GestureRecognizers = {this._expandGestureRecognizer}
            };

            this._collapseTopStackLayout = new StackLayout
            {
                AutomationId = $"{GetType().Name}__{nameof(this._collapseTopStackLayout)}",
                BackgroundColor = Colors.Navi800.MultiplyAlpha(0.7843137254901961),
                Children = {this._collapseTopImage, this._collapseTopLabel},
                GestureRecognizers = {this._collapseTopGestureRecognizer}
            };

            this._collapseBottomStackLayout = new StackLayout
            {
                AutomationId = $"{GetType().Name}__{nameof(this._collapseBottomStackLayout)}",
                BackgroundColor = Colors.Navi800.MultiplyAlpha(0.7843137254901961),
                Children = {this._collapseBottomImage, this._collapseBottomLabel},
                GestureRecognizers = {this._collapseBottomGestureRecognizer}
            };

            // The list and its overlay bars are positioned with constraints here, so
            // UpdateLocationListFrame can move the list without touching the bars.
            this._locationsRelativeLayout = new RelativeLayout
            {
                AutomationId = $"{GetType().Name}__{nameof(this._locationsRelativeLayout)}",
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };

            // The frame's HeightRequest is set in UpdateLocationListFrame; with VerticalOptions
            // Start it does not stretch beyond it.
            this._locationListFrame = new Frame
            {
                AutomationId = $"{GetType().Name}__{nameof(this._locationListFrame)}",
                Margin = new Thickness(ContentPadding, 0, ContentPadding, ContentPadding),
                BackgroundColor = Colors.Navi800,
                Padding = new Thickness(20, 0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill,
                CornerRadius = DeviceExtensions.OnDevice(12, 20),
                HasShadow = false,
                Content = this._locationsRelativeLayout
            };

            this._locationsLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__{nameof(this._locationsLabel)}",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = Common.Resources.AppResources.Constants.CellHeight
            };

            this._contentStackLayout = new StackLayout
            {
                AutomationId = $"{GetType().Name}__{nameof(this._contentStackLayout)}",
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = 0,
                Children = {this._locationsLabel, this._locationListFrame}
            };

            this._scrollView = new ScrollView
            {
                AutomationId = $"{GetType().Name}__{nameof(this._scrollView)}",
                Padding = 0,
                Content = this._contentStackLayout
            };
        }

        /// <summary>
        /// Pins the Calculate button to the bottom of the root layout and gives the scroll view the
        /// remaining height above it. It also stacks the list and its three bars inside the
        /// locations layout.
        /// </summary>
        public override void BuildLayout()
        {
            base.BuildLayout();

            //remove fraction top padding on Android
            if (Device.RuntimePlatform == "Android")
            {
                NavigationBar.InvalidateMiddleSectionTopPadding();
            }
            NavigationBar.AddItems(BackButton, TitleLabel);

            // The button sits at parent height minus its own height, full width, so it always hugs
            // the bottom edge.
            RootRelativeLayout.Children.Add(this._calculateButton, null,
                Constraint.RelativeToParent(p => p.Height - CalculateButtonHeight),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.Constant(CalculateButtonHeight));

            // The scroll view stops where the button begins, so the last content is never hidden
            // behind the button.
            RootRelativeLayout.Children.Add(this._scrollView, null, null, Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height - CalculateButtonHeight));

            // This placement is temporary: UpdateLocationListFrame removes the list and adds it
            // back with its own offset and height.
            this._locationsRelativeLayout.Children.Add(this._locationsListView, null, null,
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));

            // The top collapse bar sits ExpandPadding below the frame's top edge and is only shown
            // when an expanded list has more than five locations.
            this._locationsRelativeLayout.Children.Add(this._collapseTopStackLayout, null,
                Constraint.Constant(ExpandPadding),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.Constant(ExpandLabelHeight + ExpandImageHeight));

            // The expand bar and the bottom collapse bar share the same slot, ExpandLayoutHeight
            // above the bottom, leaving ExpandPadding beneath them. The bindings and
            // UpdateLocationListFrame decide which of the two is visible.
            this._locationsRelativeLayout.Children.Add(this._expandStackLayout, null,
                Constraint.RelativeToParent(p => p.Height - ExpandLayoutHeight),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.Constant(ExpandLabelHeight + ExpandImageHeight));

            this._locationsRelativeLayout.Children.Add(this._collapseBottomStackLayout, null,
                Constraint.RelativeToParent(p => p.Height - ExpandLayoutHeight),
                Constraint.RelativeToParent(p => p.Width),
                Constraint.Constant(ExpandLabelHeight + ExpandImageHeight));
        }

        public override void ApplyStyles()
        {
            base.ApplyStyles();

            this._calculateButton.SetStyle(Styles.CalculateButtonStyle);
            this._locationsLabel.SetStyle(Styles.NodeTitleLabelStyle);
            this._expandLabel.SetStyle(Styles.ExpandLabelStyle);
            this._collapseTopLabel.SetStyle(Styles.ExpandLabelStyle);
            this._collapseBottomLabel.SetStyle(Styles.ExpandLabelStyle);
        }

        /// <summary>
        /// Node rows are not bound; they come from RebuildNodeList, which reads ViewModel.Nodes and
        /// SubNodes only when CurrentLevel changes, so those collections must be current by then.
        /// </summary>
        public override void SetBindings()
        {
            base.SetBindings();

            // The button is both hidden and disabled while the location list is not visible, so it
            // cannot run CalculateCommand in that state.
            this._calculateButton.SetBinding(IsVisibleProperty, nameof(ChooseNodeViewModel.IsLocationListVisible));
            this._calculateButton.SetBinding(IsEnabledProperty, nameof(ChooseNodeViewModel.IsLocationListVisible));
            this._calculateButton.SetBinding(Button.CommandProperty, nameof(ChooseNodeViewModel.CalculateCommand));

            this._locationsListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, nameof(ChooseNodeViewModel.Locations));
            this._locationsLabel.SetBinding(Label.TextProperty, nameof(ChooseNodeViewModel.LocationsText));
            this._locationsLabel.SetBinding(IsVisibleProperty, nameof(ChooseNodeViewModel.IsLocationListVisible));
            this._locationListFrame.SetBinding(IsVisibleProperty, nameof(ChooseNodeViewModel.IsLocationListVisible));
            // The expand bar is shown only while the list is collapsed. UpdateLocationListFrame
            // hides both collapse bars in that state, so the expand bar and the collapse bars
            // never show together.
            this._expandStackLayout.SetBinding(IsVisibleProperty, nameof(ChooseNodeViewModel.IsLocationListCollapsed));
            this._expandGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ChooseNodeViewModel.ExpandLocationListCommand));
            this._collapseTopGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ChooseNodeViewModel.CollapseLocationListCommand));
            this._collapseBottomGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ChooseNodeViewModel.CollapseLocationListCommand));

            // These two bindings push view model changes into the page's own properties, which is
            // what triggers OnPropertyChanged below.
            this.SetBinding(CurrentLevelProperty, nameof(ChooseNodeViewModel.CurrentLevel));
            this.SetBinding(IsLocationListCollapsedProperty, nameof(ChooseNodeViewModel.IsLocationListCollapsed));
        }

        /// <summary>
        /// Routes changes of the two mirrored properties to the methods that rebuild the visual
        /// tree; other property names only reach the base implementation.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == CurrentLevelProperty.PropertyName)
            {
                // RebuildNodeList ends by calling UpdateLocationListFrame, so a level change also
                // refreshes the frame.
                this.RebuildNodeList();
            }
            else if (propertyName == IsLocationListCollapsedProperty.PropertyName)
            {
                this.UpdateLocationListFrame();
            }
        }

        #endregion

        #region -- Private methods --

        /// <summary>
        /// Keeps the node rows that stay valid, removes the rest, then appends one row per node
        /// from the kept level onward and one tappable row per sub-node. A negative CurrentLevel
        /// leaves the rows as they are.
        /// </summary>
        private void RebuildNodeList()
        {
            if (CurrentLevel >= 0)
            {
                // Minus the two fixed children at the end, this is the number of rows (nodes and
                // sub-nodes) now in the stack, and also the insertion index for new rows.
                var count = this._contentStackLayout.Children.Count - 2;
                // Rows below the smaller of the old and new levels are unchanged. Example: going
                // from level 3 to level 1 keeps one row; going from 1 to 3 also keeps one and
                // rebuilds from there.
                var level = Math.Min(this._previousLevel, CurrentLevel);
                this._previousLevel = CurrentLevel;

                // Removing from the end toward index level discards the stale node rows and all
                // old sub-node rows, leaving exactly level rows.
                while (count > level)
                {
                    this._contentStackLayout.Children.RemoveAt(--count);
                }

                // A node row's tap sends the node one level above it, which lets the view model go
                // back to that row's level; the level 0 row sends null.
                var previousNode = level > 0 ? this.ViewModel?.Nodes?.ElementAt(level - 1) : null;

                // Level and previousNode advance inside the loop, so each row gets its own level
                // number, title and parent parameter. Each row is inserted at count, just before
                // the fixed children.
                this.ViewModel?.Nodes?.Skip(level).ForEach(node =>
                {
                    var itemLayout = new StackLayout
                    {
                        BackgroundColor = Colors.Navi800,
                        Orientation = StackOrientation.Vertical,
                        GestureRecognizers =
                        {
                            new TapGestureRecognizer
                            {
                                // The command and its parameter are captured when the row is
                                // built; kept rows keep the ones they were built with.
                                Command = this.ViewModel.SelectNodeCommand,
                                CommandParameter = previousNode
                            }
                        },
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Spacing = 0,
                    };

                    itemLayout.AutomationId = $"{GetType().Name}_itemStackLayout";

                    var titleLabel = new ExtendedLabel
                    {
                        VerticalTextAlignment = TextAlignment.Center,
                        Margin = new Thickness(ContentPadding, 0, ContentPadding, 0) {Top = 10},
                        Text = level == 0 ? MobileResources.HierarchyTitle : string.Format(CultureInfo.InvariantCulture, MobileResources.NodeTitle, level)
                    };

                    titleLabel.AutomationId = $"{GetType().Name}_titleLabel";
                    titleLabel.SetStyle(Styles.NodeTitleLabelStyle);
                    itemLayout.Children.Add(titleLabel);

                    // Only levels already passed show the chosen node's name; the row at
                    // CurrentLevel shows just its title, as the level still being chosen.
                    if (level < CurrentLevel)
                    {
                        var nameLabel = new ExtendedLabel
                        {
                            VerticalTextAlignment = TextAlignment.Center,
                            Margin = new Thickness(ContentPadding, 0, ContentPadding, 0),
                            Text = node.Name
                        };

                        nameLabel.AutomationId = $"{GetType().Name}_nameLabel";
                        nameLabel.SetStyle(Styles.NodeNameLabelStyle);
                        itemLayout.Children.Add(nameLabel);
                    }


                    // Thicker separator that divides one node row from the next.
                    itemLayout.Children.Add(new SeparatorView(DeviceExtensions.OnDevice(4,6), Colors.Navi900)
                    {
                        Margin = new Thickness { Top = 10 }
                    });

                    previousNode = node;
                    level++;
                    this._contentStackLayout.Children.Insert(count, itemLayout);
                    count++;
                });

                // Sub-node rows follow the node rows, and each is inserted at count so it stays
                // above the locations label and frame.
                this.ViewModel?.SubNodes?.ForEach(node =>
                {
                    var itemLayout = new StackLayout
                    {
                        Padding = new Thickness(ContentPadding, 0),
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Children =
                        {
                            new ExtendedLabel
                            {
                                VerticalTextAlignment = TextAlignment.Center,
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                Text = node.Name
                            }.SetStyle(Styles.NodeNameLabelStyle)
                        }
                    };

                    itemLayout.AutomationId= $"{GetType().Name}_itemStackLayout";
                    itemLayout.Children[0].AutomationId = $"{GetType().Name}_nameLabel";

                    var image = new Image
                    {
                        HeightRequest = DeviceExtensions.DeviceValue(15),
                        WidthRequest = DeviceExtensions.DeviceValue(9),
                        HorizontalOptions = LayoutOptions.End,
                        VerticalOptions = LayoutOptions.Center,
                        Source = "icon_details_arrow"
                    };

                    itemLayout.Children.Add(image);

                    var rootLayout = new StackLayout
                    {
                        HeightRequest =  Common.Resources.AppResources.Constants.CellHeight,
                        Children =
                        {
                            itemLayout,
                            new SeparatorView
                            {
                                VerticalOptions = LayoutOptions.End
                            }
                        },
                        GestureRecognizers =
                        {
                            new TapGestureRecognizer
                            {
                                // Unlike node rows, tapping a sub-node row sends that sub-node
                                // itself to SelectNodeCommand.
                                Command = this.ViewModel.SelectNodeCommand,
                                CommandParameter = node
                            }
                        }
                    };

                    rootLayout.AutomationId = $"{GetType().Name}_itemRootStackLayoyut";

                    this._contentStackLayout.Children.Insert(count, rootLayout);
                    count++;
                });

                // Refreshes the location frame, since a new level can bring a new set of
                // locations.
                this.UpdateLocationListFrame();
            }
        }

        /// <summary>
        /// Sizes the frame to the number of locations and places the list under the top collapse
        /// bar when one is shown. Nothing changes while Locations is null.
        /// </summary>
        private void UpdateLocationListFrame()
        {
            if (this.ViewModel.Locations != null)
            {
                // The list itself always gets the full height of its rows; the collapse bars only
                // add space around it.
                var initialHeight = this.ViewModel.Locations.Count() * RealTime.Resources.AppResources.Constants.LocationsItemHeight;
                var height = initialHeight;
                var topPadding = 0;
                // Collapse bars appear only for an expanded list with more than five locations; a
                // collapsed or short list uses the plain height and no bars.
                if (!IsLocationListCollapsed && this.ViewModel.Locations.Count() > 5)
                {
                    // Room for one bar is added on top, and room for a second bar at the bottom
                    // with 50 or more locations. Example with row height H and the first values:
                    // 60 locations gives 60H + 66.
                    height += ExpandLayoutHeight * (this.ViewModel.Locations.Count() >= 50 ? 2 : 1) ;
                    // Shifts the list down by one bar height so the top collapse bar does not
                    // cover its first row.
                    topPadding += ExpandLayoutHeight;
                    this._collapseTopStackLayout.IsVisible = true;
                    // The bottom collapse bar is shown only for long lists, more than 50
                    // locations.
                    this._collapseBottomStackLayout.IsVisible = this.ViewModel.Locations.Count() > 50;
                }
                else
                {
                    this._collapseTopStackLayout.IsVisible = false;
                    this._collapseBottomStackLayout.IsVisible = false;
                }

                // The frame grows to hold the list plus the bar space computed above.
                this._locationListFrame.HeightRequest = height;

                // RelativeLayout keeps constraints from when a child was added, so the list's
                // constraint is cleared and the list is added back with the new offset and height.
                RelativeLayout.SetBoundsConstraint(this._locationsListView, null);
                this._locationsRelativeLayout.Children.Remove(this._locationsListView);
                this._locationsRelativeLayout.Children.Add(this._locationsListView, null,
                    Constraint.Constant(topPadding),
                    Constraint.RelativeToParent(p => p.Width),
                    Constraint.Constant(initialHeight));

                // Re-adding puts the list on top of the bars, so it is moved back to the bottom of
                // the z-order to keep the bars drawn over it.
                this._locationsRelativeLayout.LowerChild(this._locationsListView);
            }
        }

        #endregion
    }
}

/*
 * Shows a page with the metric and location names at the top, a scrolling collection of graphs in
 * the middle and a pull-to-refresh list of metric statistics below, with an info popup laid over
 * all three. Initialize creates the controls, BuildLayout places them in a grid and in the
 * navigation bar, and SetBindings ties them to DD2ViewModel properties and commands. Item taps are
 * handled only while the page is shown and pass the tapped item's Id to the view model. The graph
 * collection's first selected-index change switches on its scroll animation one second later.
 */
using System.ComponentModel;
using System.Threading.Tasks;

using Xamarin.Forms;

using Common.Infrastructure.Extensions;

using RealTime.ViewModels.DrillDown2;
using RealTime.Views.DrillDown2;
using RealTime.Views.DrillDownBase;
using Common.UI.Converters;
using RealTime.Resources;
using Common.Resources;
using Common.UI.CustomControls;
using Common.UI.Views;

namespace RealTime.Pages
{
    /// <summary>
    /// The page to display DrillDown2 information
    /// </summary>
    public class DrillDown2Page : BasePage<DD2ViewModel>
    {
        /// <summary>
        /// Star share of the graph row; the list row gets the rest. For example, if 500 units
        /// remain after the auto-sized title row, the graphs get 0.4 × 500 = 200 and the list gets
        /// 0.6 × 500 = 300.
        /// </summary>
        const double Proportion = 0.4d;

        #region Private fields

        /// <summary>
        /// The metric name label.
        /// </summary>
        ExtendedLabel _metricNameLabel;

        /// <summary>
        /// The location name label.
        /// </summary>
        ExtendedLabel _locationNameLabel;

        /// <summary>
        /// The scrollable collection view.
        /// </summary>
        GraphScrollableCollectionView _scrollableCollectionView;

        /// <summary>
        /// The metric list header.
        /// </summary>
        DDBaseHeader _metricListHeader;

        /// <summary>
        /// The metric list view.
        /// </summary>
        ExtendedListView _metricListView;

        /// <summary>
        /// The metric metrics layout.
        /// </summary>
        StackLayout _metricStackLayout;

        /// <summary>
        /// Info button.
        /// </summary>
        StackLayout _infoButtonStackLayout;

        /// <summary>
        /// Info button label.
        /// </summary>
        ExtendedLabel _infoButtonLabel;

        /// <summary>
        /// Info button image.
        /// </summary>
        Image _infoButtonImage;

        /// <summary>
        /// Tap Gesture.
        /// </summary>
        TapGestureRecognizer _infoButtonTapGestureRecognizer;

        /// <summary>
        /// Info Popup
        /// </summary>
        InfoPopupView _infoPopupView;

        #endregion


        public DrillDown2Page() : base(true, false)
        {
        }


        #region BaseContentPage implementation

        /// <summary>
        /// The header, graph collection and popup are created and added to Subviews before
        /// base.Initialize is called. The labels, info button, list and list layout are created
        /// after it returns.
        /// </summary>
        public override void Initialize()
        {
            // Initialize
            _metricListHeader = new DD2Header() { AutomationId = $"{GetType().Name}__{nameof(_metricListHeader)}" };
            _scrollableCollectionView = new GraphScrollableCollectionView() { AutomationId = $"{GetType().Name}__{nameof(_scrollableCollectionView)}", Padding = new Thickness { Bottom = 20} };
            // This handler detaches itself on the first SelectedItemIndex change, so it runs at
            // most once per subscription.
            _scrollableCollectionView.PropertyChanged += CardsCollectionPropertyChangedHandler;
            _infoPopupView = new InfoPopupView();

            Subviews.Add(_metricListHeader);
            Subviews.Add(_scrollableCollectionView);
            Subviews.Add(_infoPopupView);

            base.Initialize();

            // Tail truncation keeps a long metric name on one line instead of wrapping and pushing
            // the graph row down.
            _metricNameLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__" + nameof(_metricNameLabel),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = RealTime.Resources.AppResources.Styles.Labels.White17Bold
            };

            _locationNameLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__" + nameof(_locationNameLabel),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = RealTime.Resources.AppResources.Styles.LocationNameLabelStyle
            };

            _infoButtonImage =
                new Image
                {
                    Source = ImageSource.FromFile("info"),
                    HeightRequest = DeviceExtensions.DeviceValue(18)
                };
            _infoButtonLabel = new ExtendedLabel
            {
                Text = MobileResources.Info,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = RealTime.Resources.AppResources.Styles.Labels.NavigationLabel
            };

            // Gesture initializing
            _infoButtonTapGestureRecognizer = new TapGestureRecognizer();

            // The tap recognizer sits on the whole horizontal stack, so tapping either the image
            // or the label fires it. Its command is assigned in SetBindings.
            _infoButtonStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 6,
                Children =
                {
                    _infoButtonImage,
                    _infoButtonLabel
                },
                GestureRecognizers = { _infoButtonTapGestureRecognizer }
            };


            // RecycleElement reuses DD2Cell instances while scrolling. HasUnevenRows lets each
            // cell take its own height.
            _metricListView = new ExtendedListView(ListViewCachingStrategy.RecycleElement, false)
            {
                AutomationId = GetType().Name + "__" + nameof(_metricListView),
                IsPullToRefreshEnabled = true,
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(typeof(DD2Cell))
            };

            // The padding is picked per device: either none, or horizontal padding equal to the
            // graph collection's ContentPadding with zero vertical padding. The header sits inside
            // a HeaderFrame above the list.
            _metricStackLayout = new StackLayout
            {
                AutomationId = GetType().Name + "__" + nameof(_metricStackLayout),
                Spacing = 0d,
                Padding = DeviceExtensions.OnDevice<Thickness>(
                    0d,
                    new Thickness(_scrollableCollectionView.ContentPadding, 0d)),
                Children =
                {
                    new HeaderFrame { Content = _metricListHeader },
                    _metricListView
                }
            };

        }

        public override void BuildLayout()
        {
            base.BuildLayout();

            // On Android the navigation bar's middle-section top padding is invalidated before any
            // items are added.
            if (Device.RuntimePlatform == Device.Android)
            {
                NavigationBar.InvalidateMiddleSectionTopPadding();
            }

            // The back button and the info button stack are added, with null passed as the second
            // item.
            NavigationBar.AddItems(BackButton, null, _infoButtonStackLayout);
            
            // The grid is stretched to the parent's full width and height. Row 0 is auto-sized for
            // the titles, row 1 holds the graphs and row 2 the list. The popup spans rows 0 to 2
            // and is added last, so it is drawn on top of them.
            RootRelativeLayout.Children.Add(
                new Grid
                {
                    RowSpacing = 0d,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = new GridLength(Proportion, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(1.0d - Proportion, GridUnitType.Star) }
                    },
                    Children =
                    {
                        {
                            new StackLayout
                                {
                                    // Horizontal padding comes from the shared constant, and
                                    // vertical padding and label spacing are scaled per device.
                                    Padding = new Thickness(Common.Resources.AppResources.Constants.HorizontalPadding, DeviceExtensions.DeviceValue(8)),
                                    Spacing = DeviceExtensions.DeviceValue(6),
                                    Children = { _metricNameLabel, _locationNameLabel }
                                },
                                0,
                                0
                        },
                        { _scrollableCollectionView, 0, 1 },
                        { _metricStackLayout, 0, 2 },
                        { _infoPopupView, 0, 1, 0, 3 }
                    }
                },
                widthConstraint: Constraint.RelativeToParent(p => p.Width),
                heightConstraint: Constraint.RelativeToParent(p => p.Height));
        }

        public override void SetBindings()
        {
            base.SetBindings();

            _metricNameLabel.SetBinding(
                Label.TextProperty, 
                nameof(ViewModel.PageTitle));

            // The converter prefixes the localized location word and a colon. If LocationName is
            // "North", the label shows the resource text followed by ": North". A null name leaves
            // only the prefix and colon.
            _locationNameLabel.SetBinding(
                Label.TextProperty, 
                nameof(ViewModel.LocationName),
                converter: new GenericValueConverter<string, string>(location => MobileResources.Location + ": " + location));

            _scrollableCollectionView.SetBinding(
                GraphScrollableCollectionView.PlotModelsProperty, 
                nameof(ViewModel.PlotModels));
            
            // Two-way binding means swiping the graphs updates CurrentMetricIndex, and setting
            // that index in the view model moves the graphs.
            _scrollableCollectionView.SetBinding(
                ScrollableCollectionView.SelectedItemIndexProperty, 
                nameof(ViewModel.CurrentMetricIndex), 
                BindingMode.TwoWay);

            _metricListView.SetBinding(
                ItemsView<Cell>.ItemsSourceProperty, 
                nameof(ViewModel.StatisticsItems));

            _metricListView.SetBinding(
                ListView.IsRefreshingProperty, 
                nameof(ViewModel.IsRefreshing));

            // The source here is the graph collection's inner ScrollView, not the view model. The
            // inverted IsScrolling flag disables the list while the graphs are scrolling and
            // enables it again when they stop.
            _metricListView.SetBinding(
                VisualElement.IsEnabledProperty, 
                new Binding(
                    ExtendedScrollView.IsScrollingProperty.PropertyName,
                    BindingMode.Default,
                    new Common.Infrastructure.Converters.InverseBooleanConverter(),
                    source: _scrollableCollectionView.ScrollView));
            
            _metricListView.SetBinding(
                ListView.RefreshCommandProperty, 
                nameof(ViewModel.RefreshCommand));

            // The info button is shown only when the view model allows it.
            _infoButtonStackLayout.SetBinding(
                VisualElement.IsVisibleProperty,
                nameof(ViewModel.IsInfoButtonVisible));

            // The nav bar button and the popup share ShowHideInfoPopupCommand, so either one
            // toggles the popup. Its visibility follows IsInfoPopupVisible.
            _infoButtonTapGestureRecognizer.SetBinding(
                TapGestureRecognizer.CommandProperty, 
                nameof(ViewModel.ShowHideInfoPopupCommand));
            
            // The popup's text is the view model's Description.
            _infoPopupView.SetBinding(InfoPopupView.TextProperty, nameof(ViewModel.Description));
            
            _infoPopupView.SetBinding(InfoPopupView.CommandProperty, nameof(ViewModel.ShowHideInfoPopupCommand));
            _infoPopupView.SetBinding(InfoPopupView.IsInfoPopupVisibleProperty, nameof(ViewModel.IsInfoPopupVisible));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribe metric cell click  
            _metricListView.ItemTapped += ItemTapped;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Unsubscribe metric cell click  
            _metricListView.ItemTapped -= ItemTapped;
        }
        #endregion


        #region Private methods

        /// <summary>
        /// Handler for Metric item tapped event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Args.</param>
        void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Taps on items that are not DD2ItemViewModel are ignored. If no ViewModel is set, the
            // tap does nothing.
            var item = e.Item as DD2ItemViewModel;

            if (item != null)
            {
                ViewModel?.SelectItem(item.Id);
            }
        }

        /// <summary>
        /// Delay and enable animation for scroll view.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Args.</param>
        async void CardsCollectionPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Handle property only for groups collection
            if (e.PropertyName == ScrollableCollectionView.SelectedItemIndexProperty.PropertyName)
            {
                // The handler reacts only to SelectedItemIndex changes. Only a
                // ScrollableCollectionView sender is handled.
                var scrollableCollectionView = sender as ScrollableCollectionView;

                if (scrollableCollectionView != null)
                {
                    // The handler detaches before the await, so index changes during the
                    // one-second delay don't start another delay. After the delay, UseAnimation is
                    // set to true, so later selection changes animate.
                    scrollableCollectionView.PropertyChanged -= CardsCollectionPropertyChangedHandler;
                    await Task.Delay(1000);
                    scrollableCollectionView.UseAnimation = true;
                }
            }
        }

        #endregion
    }
}

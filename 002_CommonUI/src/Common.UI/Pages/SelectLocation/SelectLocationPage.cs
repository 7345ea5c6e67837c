/*
 * A Xamarin.Forms page that shows a searchable, pageable location list with pull-to-refresh and an
 * error panel, all driven by bindings to a SelectLocationViewModel. Initialize creates every
 * control, and the later overrides lay them out, style them, give the search bar its context and
 * bind them, so Initialize has to run before any of them. The layout has two branches chosen by
 * DeviceExtensions.OnDevice: the first stacks the search bar above the list, and the second, which
 * uses the tablet constants, moves the search bar into the navigation bar. Item taps reach the
 * view model's TapCommand only while the page is visible.
 */
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Common.UI.ViewModels.SelectLocation;
using Common.UI.Views.HostName.SelectLocation;
using Common.Resources;
using Xamarin.Forms;

namespace Common.UI.Pages.SelectLocation
{
    /// <summary>
    /// Fixes the generic page to the base SelectLocationViewModel so it can be created without a
    /// type argument.
    /// </summary>
    public class SelectLocationPage : SelectLocationPage<SelectLocationViewModel>
    {
        public SelectLocationPage()
        {
        }
    }

    public class SelectLocationPage<TViewModel> : BaseNotifiedPage<TViewModel>
        where TViewModel : SelectLocationViewModel
    {
        /// <summary>
        /// Applied in the second OnDevice branch of Initialize to resize the navigation bar.
        /// </summary>
        private const int _navigationBarHeightTablet = 66;
        /// <summary>
        /// Chosen against the Android value through OnPlatform in the second layout branch, giving
        /// a search bar height of 60 or 44.
        /// </summary>
        private const int _locationSearchBarHeightTabletIOS = 60;
        private const int _locationSearchBarHeightTabletAndroid = 44;

        /// <summary>
        /// Left, centre and right navigation bar slot shares, which sum to 1: the title gets the
        /// middle 20% and the search bar the right 40%.
        /// </summary>
        private readonly double[] _navigationBarProportions = new double[] { 0.4, 0.2, 0.4 };

        private ExtendedLabel _titleLabel;
        private ExtendedLabel _errorLabel;
        private ExtendedLabel _pullDownToRefreshLabel;
        private ExtendedSearchBar _searchBar;
        private StackLayout _errorStackLayout;
        private ExtendedListView _locationListView;

        public SelectLocationPage() : base(hasNavigationBar: true)
        {
            BottomSafeAreaColor = Color.Transparent;
        }

        #region Override Methods
        public override void Initialize()
        {
            // AutomationIds are prefixed with the runtime type name, so each subclass gets its own
            // ids.
            _titleLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__titleLabel",
                HorizontalTextAlignment = TextAlignment.Center
            };

            _searchBar = new ExtendedSearchBar
            {
                AutomationId = $"{GetType().Name}__searchBar",
                SearchIcon = ImageSource.FromFile("search_icon"),
                Behaviors = { new Behaviors.CancelOnFocusExtendedSearchBarBehavior() },
                CancelIconColor = AppResources.Colors.Gray100,
                SearchIconColor = AppResources.Colors.Gray100,
            };

            // Horizontal padding is half the shared horizontal padding, and vertical padding is 2
            // or 12 depending on the device branch.
            ExtendedSearchBar.SetAndroidContentPadding(
                _searchBar,
                new Thickness(
                    AppResources.Constants.HorizontalPadding / 2,
                    DeviceExtensions.OnDevice(2, 12))
            );

            ExtendedSearchBar.SetiOSBarTintColor(_searchBar, AppResources.Colors.Navi900);
            ExtendedSearchBar.SetiOSCursorColor(_searchBar, AppResources.Colors.Teal400);

            _errorLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__errorLabel",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Style = AppResources.Styles.Gray22
            };

            // Stays hidden until the IsPullDownToRefreshVisible binding shows it.
            _pullDownToRefreshLabel = new ExtendedLabel
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = CommonResources.PullDownToRefresh,
                IsVisible = false,
                Style = AppResources.Styles.Gray15
            };

            // Starts hidden, and the IsErrorVisible binding controls it afterwards.
            _errorStackLayout = new StackLayout
            {
                Children =
                {
                    _errorLabel,
                    _pullDownToRefreshLabel
                },
                IsVisible = false
            };

            // The method group binds to the ViewModel instance current at this point, so a view
            // model set later would not receive load-more calls; ViewModel must also be non-null
            // here.
            _locationListView = new ExtendedListView(ListViewCachingStrategy.RecycleElement, true)
            {
                AutomationId = $"{GetType().Name}__locationListView",
                ItemTemplate = new DataTemplate(typeof(SelectLocationCell)),
                LoadMoreItemIndex = 10,
                LoadMoreItemsCommand = new Command(ViewModel.LoadLocationItems),
                IsPullToRefreshEnabled = true,
            };

            // Called only after all controls exist, because the base setup may reach the
            // overridden members that use them.
            base.Initialize();

            DeviceExtensions.OnDevice(null, () =>
            {
                NavigationBar.InvalidateHeight(_navigationBarHeightTablet);
            });
        }

        public override void BuildLayout()
        {
            base.BuildLayout();
            // First branch: the search bar spans the full width with the navigation bar's height,
            // and the error panel and list sit below it.
            DeviceExtensions.OnDevice(() =>
            {
                NavigationBar.AddItems(null, _titleLabel, null);

                // Search Bar Layout
                RootRelativeLayout.Children.Add(_searchBar, null, null,
                Constraint.RelativeToParent(parent =>
                {

                    return parent.Width;
                }), Constraint.Constant(NavigationBar.NavigationBarHeight));

                // Error Screen Layout
                RootRelativeLayout.Children.Add(_errorStackLayout, null,
                Constraint.RelativeToView(_searchBar, (parent, sibling) =>
                {
                    // The error panel begins at the search bar's bottom edge plus the no-result
                    // top padding.
                    return sibling.Bounds.Bottom + AppResources.Constants.NoResultFoundPaddingTop;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width;
                }),
                null);

                // The list fills the space from the search bar's bottom to the parent's bottom;
                // for example, parent height 800 and search bar Y 0, height 56 give a list at Y 56
                // with height 744.
                RootRelativeLayout.Children.Add(_locationListView, null,
                Constraint.RelativeToView(_searchBar, (parent, subview) =>
                {
                    return subview.Y + subview.Height;
                }),
                Constraint.RelativeToParent(parent =>
                {
                    return parent.Width;
                }),
                Constraint.RelativeToView(_searchBar, (parent, subview) =>
                {
                    return parent.Height - (subview.Y + subview.Height);
                }));
            }, () =>
            {
                // Position the navigation bar elements proportional to its size
                NavigationBar.InvalidateProportions(_navigationBarProportions[0], _navigationBarProportions[1], _navigationBarProportions[2]);

                NavigationBar.AddItems(null, _titleLabel, _searchBar);
                // Search Bar Layout
                _searchBar.HorizontalOptions = LayoutOptions.FillAndExpand;
                _searchBar.HeightRequest = DeviceExtensions.OnPlatform(
                                            _locationSearchBarHeightTabletIOS,
                                            _locationSearchBarHeightTabletAndroid);

                // Error Screen Layout
                RootRelativeLayout.Children.Add(_errorStackLayout, null,
                Constraint.RelativeToParent(parent =>
                {
                    return AppResources.Constants.NoResultFoundPaddingTop;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width;
                }),
                null);

                RootRelativeLayout.Children.Add(_locationListView, null, null,
                Constraint.RelativeToParent(parent =>
                {
                    return parent.Width;
                }),
                Constraint.RelativeToParent(parent =>
                {
                    return parent.Height;
                }));
            });
        }

        public override void ApplyStyles()
        {
            base.ApplyStyles();
            _titleLabel.SetStyle(AppResources.Styles.LocationPageTitleLabel);

            _searchBar.SetStyle(AppResources.Styles.SearchBar);

        }

        public override void SetContext()
        {
            base.SetContext();
            // Assigned directly so the search bar's bindings below resolve against the page's view
            // model wherever the bar is placed.
            _searchBar.BindingContext = BindingContext;
        }

        public override void SetBindings()
        {
            base.SetBindings();
            _titleLabel.SetBinding(Label.TextProperty, nameof(ViewModel.PageTitle));
            _searchBar.SetBinding(ExtendedSearchBar.CancelCommandProperty, nameof(ViewModel.CancelCommand));
            // Two-way, so typed text updates SearchText and changes to SearchText show in the bar.
            _searchBar.SetBinding(SearchBar.TextProperty, nameof(ViewModel.SearchText), BindingMode.TwoWay);
            _errorStackLayout.SetBinding(IsVisibleProperty, nameof(ViewModel.IsErrorVisible));
            _errorLabel.SetBinding(Label.TextProperty, nameof(ViewModel.ErrorText));
            _pullDownToRefreshLabel.SetBinding(IsVisibleProperty, nameof(ViewModel.IsPullDownToRefreshVisible));

            // Locations feeds the list, and CanLoadMoreItems decides whether reaching
            // LoadMoreItemIndex triggers LoadLocationItems.
            _locationListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, nameof(ViewModel.Locations));
            _locationListView.SetBinding(ExtendedListView.CanLoadMoreItemsProperty, nameof(ViewModel.CanLoadMoreItems));
            _locationListView.SetBinding(ExtendedListView.ScrolledIndexPathProperty, nameof(ViewModel.CurrentIndexPath));
            _locationListView.SetBinding(ListView.RefreshCommandProperty, nameof(ViewModel.RefreshCommand));
            _locationListView.SetBinding(ListView.IsRefreshingProperty, nameof(ViewModel.IsRefreshing));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The handler is attached on each appearance and removed on disappearance, so
            // subscriptions do not pile up across repeated visits.
            _locationListView.ItemTapped += ItemTappedHandler;
        }

        protected override void OnDisappearing()
        {
            _locationListView.ItemTapped -= ItemTappedHandler;
            base.OnDisappearing();
        }

        private void ItemTappedHandler(object sender, ItemTappedEventArgs e)
        {
            // The tapped item is the command parameter; if TapCommand is null, the tap is ignored.
            ViewModel.TapCommand?.Execute(e.Item);
        }
        #endregion
    }
}

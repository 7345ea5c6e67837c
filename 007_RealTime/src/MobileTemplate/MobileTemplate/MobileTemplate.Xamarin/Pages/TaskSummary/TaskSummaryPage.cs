/*
 * Builds the task summary page. It has a header with a total label and overdue and to-do counters,
 * a pull-to-refresh list of locations, and a search row with its own cancel button. Error and
 * no-results messages sit at fixed offsets behind the main grid, and search and filter icons sit
 * in the navigation bar. Initialize creates every view, BuildLayout places them, SetBindings wires
 * them to TaskSummaryViewModel properties and commands, and ApplyStyles sets colours and the
 * search bar style, so Initialize must come first. The search icon and the cancel button both run
 * ChangeSearchModeCommand, and IsSearchMode, mirrored into IsShowSearchBar, both shows the search
 * bar and focuses it.
 */
using Common;
using Common.Helpers;
using Common.Infrastructure.Extensions;
using Common.Resources;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using RealTime.Infrastructure.Converters;
using RealTime.ViewModels;
using RealTime.ViewModels.TaskSummary;
using RealTime.Views;
using RealTime.Views.TaskSummary;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RealTime.Pages
{
    public class TaskSummaryPage : BaseDetailPage<TaskSummaryViewModel>
    {
        /// <summary>
        /// The change callback acts only when the new value is true, and then focuses the search
        /// bar. A change to false does nothing here; the bar is hidden by its own IsVisible
        /// binding. The callback dereferences _searchBar, so the property must not become true
        /// before Initialize has created it.
        /// </summary>
        public static readonly BindableProperty IsShowSearchBarProperty = BindingHelper.Create<TaskSummaryPage,bool>(nameof(IsShowSearchBar), false,
            (bindable, oldValue, newValue) =>
            {
                if (bindable is TaskSummaryPage taskSummaryPage &&
                    newValue is bool showSearchBar && showSearchBar)
                {
                    taskSummaryPage._searchBar.Focus();
                }
            });

        /// <summary>
        /// Gets or sets a value indicating whether this instance has a search bar.
        /// </summary>
        /// <value><c>true</c> if this instance has a search bar; otherwise, <c>false</c>.</value>
        public bool IsShowSearchBar
        {
            // The stored boxed value is cast back to bool; the default registered above is false.
            get => (bool)GetValue(IsShowSearchBarProperty);
            set => SetValue(IsShowSearchBarProperty, value);
        }

        #region fields

        /// <summary>
        /// The total tasks label.
        /// </summary>
        private Label _totalTasksLabel;

        /// <summary>
        /// The todo tasks counter.
        /// </summary>
        private TaskCounterView _todoTasksCounter;

        /// <summary>
        /// The overdue tasks counter.
        /// </summary>
        private TaskCounterView _overdueTasksCounter;

        /// <summary>
        /// The totals layout.
        /// </summary>
        private Layout _totalsLayout;

        /// <summary>
        /// The locations list.
        /// </summary>
        private ExtendedListView _locationsList;

        /// <summary>
        /// The list separator header.
        /// </summary>
        private SeparatorView _listSeparatorHeader;

        /// <summary>
        /// The error layout.
        /// </summary>
        private StackLayout _errorLayout;

        /// <summary>
        /// The task settings image.
        /// </summary>
        private Image _taskSettingsImage;

        /// <summary>
        /// The search image.
        /// </summary>
        private Image _searchImage;

        /// <summary>
        /// The task settings gesture recognizer.
        /// </summary>
        private TapGestureRecognizer _taskSettingsGestureRecognizer;

        /// <summary>
        /// The search icon layout.
        /// </summary>
        private ContentView _searchIconLayout;

        /// <summary>
        /// The search gesture recognizer.
        /// </summary>
        private TapGestureRecognizer _searchGestureRecognizer;

        /// <summary>
        /// The search bar.
        /// </summary>
        private ExtendedSearchBar _searchBar;

        /// <summary>
        /// The no results label.
        /// </summary>
        private ExtendedLabel _noResultsLabel;

        /// <summary>
        /// The error loading task label.
        /// </summary>
        private ExtendedLabel _errorLoadingTaskLabel;

        /// <summary>
        /// The pull down to refresh label.
        /// </summary>
        private ExtendedLabel _pullDownToRefreshLabel;

        /// <summary>
        /// The search cancel button.
        /// </summary>
        private ExtendedButton _searchCancelButton;

        /// <summary>
        /// The icons stack layout.
        /// </summary>
        private StackLayout _iconsStackLayout;

        /// <summary>
        /// Layout holding count counter elements.
        /// </summary>
        private Layout _countsLayout;

        /// <summary>
        /// This is the main three-row, two-column grid holding the header, the search row and the
        /// list; it is filled at the end of Initialize.
        /// </summary>
        private Grid _contentGrid;

        #endregion

        /// <summary>
        /// Initializes subviews.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            _totalTasksLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__totalTasksLabel",
                HorizontalOptions = LayoutOptions.Center,
                MaxLines = 1,
                Text = MobileResources.TotalTasks,
                Style = RealTime.Resources.AppResources.Styles.Labels.White12Bold
            };

            // Both counters are configured alike and differ only in their icon and in which count
            // they are bound to in SetBindings.
            _todoTasksCounter = new TaskCounterView
            {
                AutomationId = GetType().Name + "__todoTasksCounter",
                MaxDigits = 4,
                ImageSource = ImageSource.FromFile("upcoming")
            };

            _overdueTasksCounter = new TaskCounterView
            {
                AutomationId = GetType().Name + "__overdueTasksCounter",
                MaxDigits = 4,
                ImageSource = ImageSource.FromFile("overdue")
            };

            // Overdue goes in column 0 and to-do in column 1. Both columns are Auto width, so the
            // grid is only as wide as the two counters and is centred under the total label.
            _countsLayout = new Grid()
            {
                AutomationId = GetType().Name + "__countsLayout",
                HorizontalOptions = LayoutOptions.Center,
                ColumnSpacing = 10.DeviceValue(),
                ColumnDefinitions =
                {
                new ColumnDefinition
                {
                    Width = GridLength.Auto
                },
                new ColumnDefinition
                {
                   Width = GridLength.Auto
                }
                },
                Children =
                {
                    { _overdueTasksCounter, 0 , 0 },
                    { _todoTasksCounter, 1 , 0 },
                }
            };

            // The total label is in row 0 and the counters grid in row 1. Thickness(0, 18) adds
            // vertical padding only, above and below the block.
            _totalsLayout = new Grid
            {
                AutomationId = GetType().Name + "__totalsLayout",
                Padding = new Thickness(0, 18.DeviceValue()),
                HorizontalOptions = LayoutOptions.Center,
                RowSpacing = 4.DeviceValue(),
                RowDefinitions =
                {
                    new RowDefinition
                    {
                        Height = GridLength.Auto
                    },
                    new RowDefinition
                    {
                        Height = GridLength.Auto
                    }
                },
                Children =
                {
                    { _totalTasksLabel, 0 , 0 },
                    { _countsLayout, 0 , 1 },
                }
            };

            // The separator is used as the list header, and its visibility follows IsListNotEmpty,
            // so an empty list shows no stray line.
            _listSeparatorHeader = new SeparatorView(AppResources.Colors.SeparatorColor);

            // With RecycleElement, cell instances are reused as rows scroll, so
            // TaskSummaryLocationItemCell must render from its current binding context.
            // HasUnevenRows is false, so every row takes the fixed RowHeight.
            _locationsList = new ExtendedListView(ListViewCachingStrategy.RecycleElement, true)
            {
                AutomationId = GetType().Name + "__locationsList",
                HasUnevenRows = false,
                RowHeight = 60.DeviceValue(),
                SeparatorVisibility = SeparatorVisibility.Default,
                SeparatorColor = AppResources.Colors.SeparatorColor,
                ItemTemplate = new DataTemplate(typeof(TaskSummaryLocationItemCell)),
                IsPullToRefreshEnabled = true,
                RefreshControlColor = RealTime.Resources.AppResources.Constants.ListRefreshControlColor,
                Header = _listSeparatorHeader
            };

            _errorLoadingTaskLabel = new ExtendedLabel()
            {
                AutomationId = GetType().Name + "__errorLoadingTaskLabel",
                HorizontalOptions = LayoutOptions.Center,
                Text = MobileResources.ErrorLoadingTasks,
                Style = RealTime.Resources.AppResources.Styles.Labels.Gray22
            };

            // The hint points the user to the list's pull-to-refresh gesture, which runs
            // RefreshCommand.
            _pullDownToRefreshLabel = new ExtendedLabel()
            {
                AutomationId = GetType().Name + "__pullDownToRefreshLabel",
                HorizontalOptions = LayoutOptions.Center,
                Text = MobileResources.PullDownToRefreshDot,
                Style = RealTime.Resources.AppResources.Styles.Labels.Gray15
            };

            // Both labels are shown or hidden together through the IsLoadingFailed binding on this
            // layout.
            _errorLayout = new StackLayout()
            {
                AutomationId = GetType().Name + "__errorLayout",
                Children =
                {
                    _errorLoadingTaskLabel,
                    _pullDownToRefreshLabel
                }
            };

            // The recognizer is attached to the ContentView wrapper rather than to the image, so a
            // tap anywhere in the wrapper triggers it.
            _searchGestureRecognizer = new TapGestureRecognizer();

            _searchImage = new Image()
            {
                AutomationId = GetType().Name + "__searchImage",
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = RealTime.Resources.AppResources.Constants.NavigationBarIconSize,
                WidthRequest = RealTime.Resources.AppResources.Constants.NavigationBarIconSize,
                Source = ImageSource.FromFile("search")
            };

            _searchIconLayout = new ContentView()
            {
                AutomationId = GetType().Name + "__searchIconLayout",
                Padding = 0,
                Content = _searchImage,
                GestureRecognizers =
                {
                    _searchGestureRecognizer
                }
            };

            // MaxLength caps the query at 40 characters. The built-in cancel button is turned off
            // because the separate _searchCancelButton in the next grid column takes its place.
            _searchBar = new ExtendedSearchBar()
            {
                AutomationId = GetType().Name + "__searchBar",
                MaxLength = 40,
                CancelIconColor = AppResources.Colors.Gray100,
                SearchIconColor = AppResources.Colors.Gray100,
                ShowCancelButton = false,
            };
            // These static setters attach iOS-specific tint and cursor colours to this search bar
            // instance.
            ExtendedSearchBar.SetiOSBarTintColor(_searchBar, AppResources.Colors.Navi900);
            ExtendedSearchBar.SetiOSCursorColor(_searchBar, AppResources.Colors.Teal400);

            // The right margin keeps the button off the screen edge. The search bar's own right
            // margin is 0 in ApplyStyles, so the two sit flush in row 0.
            _searchCancelButton = new ExtendedButton
            {
                AutomationId = GetType().Name + "__searchCancelButton",
                Text = "Cancel",
                Margin = new Thickness()
                {
                    Right = AppResources.Constants.HorizontalPadding,
                }
            };

            _noResultsLabel = new ExtendedLabel()
            {
                AutomationId = GetType().Name + "__noResultsLabel",
                HorizontalOptions = LayoutOptions.Center,
                Text = MobileResources.NoResultsFound,
                Style = RealTime.Resources.AppResources.Styles.Labels.Gray22
            };

            _taskSettingsGestureRecognizer = new TapGestureRecognizer();

            _taskSettingsImage = new Image()
            {
                AutomationId = GetType().Name + "__taskSettingsImage",
                Source = ImageSource.FromFile("filter_default"),
                HeightRequest = RealTime.Resources.AppResources.Constants.NavigationBarIconSize,
                WidthRequest = RealTime.Resources.AppResources.Constants.NavigationBarIconSize,
                GestureRecognizers =
                {
                    _taskSettingsGestureRecognizer
                }
            };

            // The stack starts hidden, and only the IsSearchAndFilterAvailable binding makes the
            // search and filter icons appear.
            _iconsStackLayout = new StackLayout()
            {
                AutomationId = GetType().Name + "__iconsStackLayout",
                Orientation = StackOrientation.Horizontal,
                Spacing = 8.DeviceValue(),
                IsVisible = false,
                Children = { _searchIconLayout, _taskSettingsImage }
            };

            // Rows are Auto, Star and Auto, so the list in row 1 takes all height the top row
            // leaves. The header spans both columns of row 0, and the search bar and cancel button
            // also sit in row 0, in columns 0 and 1. They therefore overlap in the same cells, and
            // which is seen depends on the IsTotalsVisible and IsSearchMode bindings. The list
            // spans both columns of row 1.
            _contentGrid = new Grid()
            {
                AutomationId = GetType().Name + "__contentGrid",
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                RowDefinitions =
                {
                  new RowDefinition
                  {
                      Height = GridLength.Auto
                  },
                  new RowDefinition
                  {
                      Height = GridLength.Star
                  },
                  new RowDefinition
                  {
                      Height = GridLength.Auto
                  }
                },
                ColumnDefinitions =
                {
                   new ColumnDefinition
                   {
                       Width = GridLength.Star
                   },
                   new ColumnDefinition
                   {
                       Width = GridLength.Auto
                   }
                },
                Children =
                {
                    { _totalsLayout, 0, 2, 0, 1 },
                    { _searchBar, 0, 0 },
                    { _searchCancelButton, 1, 0 },
                    { _locationsList, 0, 2, 1, 2 }
                },
            };
        }

        /// <summary>
        /// Here you should build page layout.
        /// 
        /// Rule:
        /// Use already initialized properties of page (Initialize method) and just build layout.
        /// </summary>
        public override void BuildLayout()
        {
            base.BuildLayout();

            // Only the third slot is filled, with the icons stack; the first two are passed as
            // null, unlike the back button and title passed on TaskLocationPage.
            NavigationBar.AddItems(null, null, _iconsStackLayout);

            // The error layout and the no-results label are added before _contentGrid. The grid is
            // therefore later in the child order and drawn over them, and they sit at fixed
            // offsets of 57 and 117 from the top.
            RootRelativeLayout.Children.Add(
                _errorLayout,
                null,
                Constraint.Constant(57),
                Constraint.RelativeToParent(p => p.Width),
                null);

            RootRelativeLayout.Children.Add(
                _noResultsLabel,
                null,
                Constraint.Constant(117),
                Constraint.RelativeToParent(p => p.Width),
                null);

            RootRelativeLayout.Children.Add(
                _contentGrid,
                null,
                null,
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));
        }

        /// <summary>
        /// Initializes bindings among ViewModel and subviews.
        /// </summary>
        /// <remarks>
        /// ViewModel should be initialized up to this point. 
        /// </remarks>
        public override void SetBindings()
        {
            base.SetBindings();

            // The bindings below use flat property names on the page's binding context, unlike the
            // nested paths used on TaskLocationPage.
            _totalsLayout.SetBinding(IsVisibleProperty, nameof(ViewModel.IsTotalsVisible));
            _todoTasksCounter.SetBinding(TaskCounterView.CountProperty, nameof(ViewModel.TodoCount));
            _overdueTasksCounter.SetBinding(TaskCounterView.CountProperty, nameof(ViewModel.OverdueCount));

            // Together these three bindings supply the rows, the command run on pull-to-refresh
            // and the IsRefreshing flag that drives the refresh indicator.
            _locationsList.SetBinding(ListView.ItemsSourceProperty, nameof(ViewModel.TaskSummaryLocationItemViewModels));
            _locationsList.SetBinding(ListView.RefreshCommandProperty, nameof(ViewModel.RefreshCommand));
            _locationsList.SetBinding(ListView.IsRefreshingProperty, nameof(ViewModel.IsRefreshing));
            // Taps are handled through an event instead of a binding; OnItemTapped forwards them
            // to the ViewModel's ItemTapCommand.
            _locationsList.ItemTapped += OnItemTapped;
            _listSeparatorHeader.SetBinding(IsVisibleProperty, nameof(ViewModel.IsListNotEmpty));

            _errorLayout.SetBinding(IsVisibleProperty, nameof(ViewModel.IsLoadingFailed));
            _taskSettingsGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ViewModel.TaskSettingsCommand));
            // The search icon here and the cancel button at the end both run
            // ChangeSearchModeCommand, so one command toggles search mode in both directions.
            _searchGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(ViewModel.ChangeSearchModeCommand));
            _searchBar.SetBinding(IsVisibleProperty, nameof(ViewModel.IsSearchMode));
            _searchCancelButton.SetBinding(IsVisibleProperty, nameof(ViewModel.IsSearchMode));
            _searchBar.SetBinding(SearchBar.TextProperty, nameof(ViewModel.SearchText));
            _iconsStackLayout.SetBinding(IsVisibleProperty, nameof(ViewModel.IsSearchAndFilterAvailable));
            _noResultsLabel.SetBinding(IsVisibleProperty, nameof(ViewModel.IsSearchEmpty));
            // FilterIconConverter maps the IsFilterCustom flag to an image, replacing the
            // "filter_default" source set in Initialize.
            _taskSettingsImage.SetBinding(Image.SourceProperty, nameof(ViewModel.IsFilterCustom), converter: new FilterIconConverter());
            _searchCancelButton.SetBinding(Button.CommandProperty, nameof(ViewModel.ChangeSearchModeCommand));

            // Mirroring IsSearchMode into IsShowSearchBar means entering search mode triggers that
            // property's callback, which focuses the search bar.
            this.SetBinding(IsShowSearchBarProperty, nameof(ViewModel.IsSearchMode));
        }



        /// <summary>
        /// Applies global styles. 
        /// </summary>
        public override void ApplyStyles()
        {
            base.ApplyStyles();

            ProtectedRootRelativeLayout.BackgroundColor = AppResources.Colors.Navi900;
            _searchCancelButton.SetStyle(AppResources.Styles.NavigationButtonStyle);

            // The left margin is the horizontal padding and the right margin is 0, because the
            // cancel button in the next column carries its own right margin. The values of 12
            // above and below, added to the 36 height, set the height of the search row.
            _searchBar.SetStyle(new AppResources.SearchBarStyle()
            {
                Margin = new Thickness(AppResources.Constants.HorizontalPadding, 12.DeviceValue(), 0, 12.DeviceValue()),
                HeightRequest = 36.DeviceValue(),
                CornerRadius = 10.DeviceValue(),
                FontSize = 17.DeviceValue()
            });
        }

        /// <summary>
        /// Ons the item tapped.
        /// </summary>
        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // e.Item is the tapped element from ItemsSource. If ItemTapCommand is null, the tap is
            // ignored.
            ViewModel.ItemTapCommand?.Execute(e.Item);
        }
    }
}

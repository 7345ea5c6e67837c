/*
 * Builds a drill-down list page with a colored header above a pull-to-refresh list of metric rows.
 * On one branch of DeviceExtensions.OnDevice it also adds a location-name label to the navigation
 * bar. Initialize creates the controls, BuildLayout places them in the root relative layout, and
 * ApplyStyles and SetBindings connect them to the view model. Tapping a row stores its id and
 * location time string in AppSettings and asks the view model to navigate to the DD2 page; which
 * tap handler is used depends on whether the view model is the old-API kind. Handlers are attached
 * in OnAppearing and detached in OnDisappearing.
 */
using System;
using Xamarin.Forms;

using Common.Enums;
using Common.Infrastructure;
using Common.Infrastructure.Extensions;
using Common.UI.Extensions;

using RealTime.ViewModels.DrillDown1;
using RealTime.ViewModels.DrillDownBase;
using RealTime.Views.DrillDown1;
using RealTime.Views.DrillDownBase;
using RealTime.Resources;
using Common.UI.CustomControls;

using System.Threading.Tasks;

namespace RealTime.Pages
{
    /// <summary>
    /// The page to display DrillDown1 information
    /// </summary>
    public class DrillDown1Page<T> : BasePage<T> where T : DDBaseViewModel
    {
        #region Private fields

        /// <summary>
        /// The current location name label
        /// </summary>
        ExtendedLabel _currentLocationNameLabel;

        /// <summary>
        /// The metric list header.
        /// </summary>
        DDBaseHeader _metricListHeader;

        /// <summary>
        /// The metric list view.
        /// </summary>
        ExtendedListView _metricListView;

        #endregion


        public DrillDown1Page() : base(true, false)
        {
        }


        #region BaseContentPage implementation

        public override void Initialize()
        {
            _metricListHeader = new DD1Header();
            Subviews.Add(_metricListHeader);

            base.Initialize();

            // The label is created only in the non-null OnDevice branch, so on the other branch
            // the field stays null. Every later use of it is wrapped in the same OnDevice call.
            DeviceExtensions.OnDevice(
                null,
                () =>
                {
                    _currentLocationNameLabel = new ExtendedLabel
                        {
                            AutomationId = GetType().Name + "__" + nameof(_currentLocationNameLabel),
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                            HeightRequest = DeviceExtensions.OnPlatform<int>(-1, 40),
                            LineBreakMode = LineBreakMode.TailTruncation
                        };
                });

            // RecycleElement reuses cell instances while scrolling, so a DD1Cell must take all its
            // content from its binding context rather than from state set once.
            _metricListView = new ExtendedListView(ListViewCachingStrategy.RecycleElement, false)
                {
                    AutomationId = GetType().Name + "__" + nameof(_metricListView),
                    IsPullToRefreshEnabled = true,
                    ItemTemplate = new DataTemplate(typeof(DD1Cell))
                };
        }

        public override void BuildLayout()
        {
            base.BuildLayout();
			if (Device.RuntimePlatform == Device.Android)
			{
				NavigationBar.InvalidateMiddleSectionTopPadding();
			}
            // Passing null on the first device branch matches Initialize, where the label was
            // never created on that branch.
            NavigationBar.AddItems(BackButton, TitleLabel, DeviceExtensions.OnDevice<View>(null, _currentLocationNameLabel));

            RootRelativeLayout.Children.Add(
                _metricListHeader,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width));
            // The list starts at the header's bottom edge and fills the rest of the parent. For
            // example, with a parent height of 600 and a header at Y 0 with height 50, the list
            // sits at Y 50 with height 550.
            RootRelativeLayout.Children.Add(
                _metricListView,
                yConstraint: Constraint.RelativeToView(
                    _metricListHeader,
                    (parent, subling) => subling.Y + subling.Height),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToView(
                    _metricListHeader,
                    (parent, subling) => parent.Height - subling.Y - subling.Height));

            // The list is added after the progress bar's layout, so the progress bar is raised
            // again to draw above it.
            RootRelativeLayout.RaiseChild(ProgressBarRelativeLayout);
        }

        public override void ApplyStyles()
        {
            base.ApplyStyles();

            DeviceExtensions.OnDevice(
                null,
                () =>
                {
                    _currentLocationNameLabel.SetStyle(RealTime.Resources.AppResources.Styles.LocationNameLabelStyle);
                });
        }

        public override void SetBindings()
        {
            base.SetBindings();

			// Only the property name is bound here; it is resolved at runtime against the page's
			// binding context.
			_metricListHeader.SetBinding(VisualElement.BackgroundColorProperty, nameof(ViewModel.MetricColor));

            DeviceExtensions.OnDevice(
                null,
                () =>
                	{
                        _currentLocationNameLabel.SetBinding(
                       	Label.TextProperty,
                    	nameof(ViewModel.CurrentLocationName));
            		});

            _metricListView.SetBinding(
                ItemsView<Cell>.ItemsSourceProperty,
                nameof(ViewModel.StatisticsItems));

            _metricListView.SetBinding(
                ListView.IsRefreshingProperty,
                nameof(ViewModel.IsRefreshing));

            _metricListView.SetBinding(
                ListView.RefreshCommandProperty,
                nameof(ViewModel.RefreshCommand));

            // The name comes from DD1ViewModel, but the binding resolves it against whatever view
            // model is the binding context.
            _metricListView.SetBinding(
                ExtendedListView.ScrolledIndexPathProperty,
                nameof(DD1ViewModel.CurrentIndexPath));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribe metric cell click  
            if (ViewModel is DD1ViewModelOldApi)
            {
                _metricListView.ItemTapped += StatisticTappedHandlerOldApiAsync;
            }
            else
            {
                _metricListView.ItemTapped += StatisticTappedHandlerAsync;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Unsubscribe metric cell click  
            if (ViewModel is DD1ViewModelOldApi)
            {
                _metricListView.ItemTapped -= StatisticTappedHandlerOldApiAsync;
            }
            else
            {
                _metricListView.ItemTapped -= StatisticTappedHandlerAsync;
            }
        }

        #endregion


        #region Private methods

        /// <summary>
        /// Handler for Metric item tapped event.
        /// Parameterized with location Id. 
        /// </summary>
        async void StatisticTappedHandlerAsync(object sender, ItemTappedEventArgs e)
        {
            // Items that are not DDBaseItemViewModel cast to null. Those items, and items whose Id
            // is 0, do not navigate.
            var item = e.Item as DDBaseItemViewModel;

            if (item != null && item.Id != default(long))
            {
                // The selection is stored in the shared AppSettings instance before navigation
                // starts.
                AppSettings.Instance.SelectedMetricLocation =
                    new System.Collections.Generic.KeyValuePair<long, string>(item.Id, item.LocationTimeString);
                // Because of ConfigureAwait(false), the continuation may run off the UI thread;
                // nothing follows the await in this method.
                await ViewModel.NavigateToDD2Page().ConfigureAwait(false);
            }
            else
            {
                // Clearing the selection keeps a row that cannot navigate from staying
                // highlighted.
                _metricListView.SelectedItem = null;
            }
        }

        /// <summary>
        /// Handler for Metric item tapped event.
        /// Parameterized with location Id. 
        /// </summary>
        async void StatisticTappedHandlerOldApiAsync(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as DD1ItemDownloadableViewModel;

            // Old-API rows navigate only after their download has reached the Completed state and
            // their Id is nonzero.
            if (item != null && item.State == DownloadItemState.Completed && item.Id != default(long))
            {
                // Downloads are frozen before the selection is stored and navigation begins.
                DownloadManager.FreezeDownloads();
                AppSettings.Instance.SelectedMetricLocation =
                    new System.Collections.Generic.KeyValuePair<long, string>(item.Id, item.LocationTimeString);
                await ViewModel.NavigateToDD2Page().ConfigureAwait(false);
            }
            else
            {
                _metricListView.SelectedItem = null;
            }
        }

        #endregion
    }
}

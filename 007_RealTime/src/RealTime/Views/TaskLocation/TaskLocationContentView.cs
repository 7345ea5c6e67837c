/*
 * Builds a screen showing a location's tasks: a title label, a grouped pull-to-refresh list, and
 * an error message in the same area as the list. Initialize creates every control and the root
 * grid. BuildLayout places that grid as the page content, and SetBindings ties the list, title and
 * error area to view model properties. Both later steps use fields set in Initialize, so
 * Initialize must run first.
 */
using Xamarin.Forms;
using RealTime.ViewModels.TaskLocation;
using Common.UI.Views;
using RealTime.Models.TaskLocation;
using Common.UI.CustomControls;
using CommonConstants = Common.Resources.AppResources.Constants;
using Colors = Common.Resources.AppResources.Colors;
using static RealTime.Resources.AppResources;

namespace RealTime.Views.TaskLocation
{
    public class TaskLocationContentView : BaseView<TaskLocationContentViewModel>
    {
        private ExtendedLabel _locationNameLabel;
        private ExtendedLabel _errorLoadingTaskLabel;
        private ExtendedLabel _pullDownToRefreshLabel;
        private ExtendedListView _taskListView;
        private StackLayout _errorLayout;
        private Grid _rootGrid;

        public override void Initialize()
        {
            base.Initialize();

            // Title is capped at two lines and cut at the end, and its height uses the same
            // constant as a list row.
            _locationNameLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__locationNameLabel",
                Margin = new Thickness(CommonConstants.HorizontalPadding, 0),
                HeightRequest = Constants.NewListViewRowHeight,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = Styles.NotificationTypesGroupTitleLabelStyle
            };

            // Rows are recycled and may differ in height. A RowHeight of -1 leaves sizing to each
            // cell. Items are grouped, each group gets a header cell, and the item selector picks
            // the cell type for each task.
            _taskListView = new ExtendedListView(ListViewCachingStrategy.RecycleElement, hasUnevenRows: true)
            {
                Header = new SeparatorView(Colors.SeparatorColor),
                RowHeight = -1,
                IsGroupingEnabled = true,
                IsPullToRefreshEnabled = true,
                RefreshControlColor = Constants.ListRefreshControlColor,
                GroupHeaderTemplate = new DataTemplate(typeof(TaskLocationGroupHeaderCell)),
                ItemTemplate = new TaskLocationItemSelector()
            };
            // The list is left out of the accessibility tree.
            AutomationProperties.SetIsInAccessibleTree(_taskListView, false);

            _errorLoadingTaskLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__errorLoadingTaskLabel",
                HorizontalOptions = LayoutOptions.Center,
                Text = MobileResources.ErrorLoadingTasks,
                Style = Styles.Labels.SecondGray22
            };

            _pullDownToRefreshLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__pullDownToRefreshLabel",
                HorizontalOptions = LayoutOptions.Center,
                Text = MobileResources.PullDownToRefreshDot,
                Style = Styles.Labels.SecondGray15
            };

            // The error message starts hidden and ignores touches, so gestures in its area still
            // reach the list.
            _errorLayout = new StackLayout
            {
                AutomationId = $"{GetType().Name}__errorLayout",
                Padding = new Thickness { Top = 57 },
                Children =
                {
                    _errorLoadingTaskLabel,
                    _pullDownToRefreshLabel
                },
                IsVisible = false,
                InputTransparent = true
            };

            // The title sits in the first Auto row. The error layout and the list share the Star
            // row, with the list added later and so drawn above it. The third Auto row has no
            // child and takes no height.
            _rootGrid = new Grid
            {
                AutomationId = $"{GetType().Name}__rootGrid",
                Padding = 0,
                RowSpacing = 0,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children =
                {
                    {_locationNameLabel, 0, 0},
                    {_errorLayout, 0, 1},
                    {_taskListView, 0, 1}
                }
            };
        }

        public override void BuildLayout()
        {
            base.BuildLayout();
            Content = _rootGrid;
        }

        public override void SetBindings()
        {
            base.SetBindings();

            // Pulling the list runs RefreshCommand, and IsRefreshing controls the spinner.
            _taskListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, nameof(ViewModel.Items));
            _taskListView.SetBinding(ListView.RefreshCommandProperty, nameof(ViewModel.RefreshCommand));
            _taskListView.SetBinding(ListView.IsRefreshingProperty, nameof(ViewModel.IsRefreshing));


            _locationNameLabel.SetBinding(Label.TextProperty, nameof(ViewModel.LocationName));
            // The error message shows whenever IsLoadingFailed is true, while the list stays in
            // place so the user can pull again.
            _errorLayout.SetBinding(IsVisibleProperty, nameof(ViewModel.IsLoadingFailed));
        }
    }
}

/*
 * Builds the task list screen: date and location labels, a header band, and a pull-to-refresh list
 * of tasks stacked vertically. Two overlays, a "no tasks" label and an error block with a
 * pull-down hint, sit at the same spot over the list. Initialize creates the controls, and
 * BuildLayout, ApplyStyles and SetBindings then place, style and bind those fields, so they rely
 * on it having run. The view model supplies the items, refresh state and command, the date text
 * and the two visibility flags. ViewModel.Subscribe and Unsubscribe bracket the time the page is
 * on screen.
 */
using Common.Infrastructure.Extensions;
using Common.Resources;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using static RealTime.Resources.AppResources;
using RealTime.ViewModels.TaskList;
using RealTime.Views.TaskList;
using Xamarin.Forms;
using static System.String;
using AppStyles = RealTime.Resources.AppResources.Styles;
using ControlColors = Common.Resources.AppResources.Colors;
using AppResources = RealTime.Resources.AppResources;
using Constants = Common.Resources.AppResources.Constants;

namespace RealTime.Pages
{
    public class TaskListPage : BaseDetailPage<TaskListViewModel>
    {
        /// <summary>
        /// This much height is left free at the bottom of the page. For example, a 600-unit-tall
        /// parent gives the root stack 570.
        /// </summary>
        const int RibbonHeight = 30;

        ExtendedLabel _dateLabel;
        ExtendedLabel _locationLabel;
        ExtendedLabel _headerLabel;
        ExtendedLabel _noTasksLabel;
        ExtendedLabel _errorLabel;
        ExtendedLabel _hintLabel;
        StackLayout _rootStackLayout;
        StackLayout _errorLayout;
        ExtendedListView _tasksListView;
        ContentView _headerContentView;

        public override void Initialize()
        {
            base.Initialize();

            _dateLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__dateLabel",
                HorizontalTextAlignment = TextAlignment.Center,
            };

            // The location text is read from AppSettings once, when the page is initialized.
            // Unlike the date label it has no binding, so it does not change while the page
            // exists.
            _locationLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__locationLabel",
                HorizontalTextAlignment = TextAlignment.Center,
                Text = AppSettings.Instance.CurrentLocation.Value,
                Margin = new Thickness { Bottom = 10 }
            };

            _headerLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__headerLabel",
                Text = MobileResources.TaskListHeader,
                VerticalTextAlignment = TextAlignment.Center
            };

            // Pull-to-refresh runs the bound RefreshCommand, and IsRefreshing (bound in
            // SetBindings) controls the spinner. Rows have the fixed TaskItemHeight.
            _tasksListView = new ExtendedListView(ListViewCachingStrategy.RecycleElement, false)
            {
                AutomationId = $"{GetType().Name}__tasksListView",
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(typeof(TaskItemCell)),
                RowHeight = AppResources.Constants.TaskItemHeight,
                IsPullToRefreshEnabled = true
            };

            // The label starts hidden, and the IsNoTasksLabelVisible binding takes over its
            // visibility from then on.
            _noTasksLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__noTasksLabel",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = MobileResources.NoTasksLabel,
                IsVisible = false
            };
            _errorLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__errorLabel",
                HorizontalTextAlignment = TextAlignment.Center,
                Text = MobileResources.NoTasksError
            };
            _hintLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__hintLabel",
                HorizontalTextAlignment = TextAlignment.Center,
                Text = MobileResources.PullDownToRefresh
            };

            // Grouping the error text and the pull-down hint lets the single IsErrorLabelVisible
            // flag show or hide both.
            _errorLayout = new StackLayout
            {
                AutomationId = $"{GetType().Name}__errorLayout",
                Orientation = StackOrientation.Vertical,
                Children = { _errorLabel, _hintLabel },
                IsVisible = false
            };

            // This is a fixed 50-unit band. Its left padding lines the header text up with the
            // page's horizontal padding.
            _headerContentView = new ContentView
            {
                AutomationId = $"{GetType().Name}__headerContentView",
                Content = _headerLabel,
                BackgroundColor = ControlColors.Navi800,
                HeightRequest = 50,
                Padding = new Thickness
                {
                    Left = Constants.HorizontalPadding
                }
            };

            _rootStackLayout = new StackLayout
            {
                AutomationId = $"{GetType().Name}__rootStackLayout",
                Spacing = 0,
                Children = {
                    _dateLabel,
                    _locationLabel,
                    _headerContentView,
                    _tasksListView
                }
            };
        }

        public override void BuildLayout()
        {
            base.BuildLayout();
            // The null position constraints leave placement to the layout's defaults. Only the
            // size is constrained: full width, with height reduced by RibbonHeight.
            RootRelativeLayout.Children.Add(_rootStackLayout,
                null,
                null,
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height - RibbonHeight));

            // This overlay and the error layout below it share the same y offset, twice
            // NoResultFoundPaddingTop. Both are added after the stack, so they draw over the list;
            // which one shows depends on their two flags.
            RootRelativeLayout.Children.Add(_noTasksLabel,
                null,
                Constraint.Constant(Constants.NoResultFoundPaddingTop * 2),
                Constraint.RelativeToParent(p => p.Width),
                null);
            RootRelativeLayout.Children.Add(_errorLayout,
                null,
                Constraint.Constant(Constants.NoResultFoundPaddingTop * 2),
                Constraint.RelativeToParent(p => p.Width),
                null);
        }
        public override void ApplyStyles()
        {
            base.ApplyStyles();

            // This colors the protected root layout behind the stack, which also shows through the
            // RibbonHeight gap at the bottom.
            ProtectedRootRelativeLayout.BackgroundColor = Common.Resources.AppResources.Colors.Navi900;

            _dateLabel.SetStyle(AppStyles.DateLabelStyle);
            _locationLabel.SetStyle(Common.Resources.AppResources.Styles.MasterLocationNameLabelStyle);

            _headerLabel.SetStyle(AppStyles.TaskListHeaderLabelStyle);

            _noTasksLabel.SetStyle(Common.Resources.AppResources.Styles.SelectItemLabel);
            _errorLabel.SetStyle(Common.Resources.AppResources.Styles.SelectItemLabel);
            _hintLabel.SetStyle(RealTime.Resources.AppResources.Styles.ExpandLabelStyle);
        }

        public override void SetBindings()
        {
            base.SetBindings();
            // Items feeds the list; IsRefreshing and RefreshCommand connect the pull gesture to
            // the view model's reload.
            _tasksListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, nameof(ViewModel.Items));
            _tasksListView.SetBinding(ListView.IsRefreshingProperty, nameof(ViewModel.IsRefreshing));
            _tasksListView.SetBinding(ListView.RefreshCommandProperty, nameof(ViewModel.RefreshCommand));

            _noTasksLabel.SetBinding(IsVisibleProperty, nameof(ViewModel.IsNoTasksLabelVisible));
            _errorLayout.SetBinding(IsVisibleProperty, nameof(ViewModel.IsErrorLabelVisible));
            // The date text comes only from DateString; Initialize sets no text of its own on this
            // label.
            _dateLabel.SetBinding(Label.TextProperty,nameof(ViewModel.DateString));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribe is called after the base appearing logic. OnDisappearing calls Unsubscribe
            // before its base call, so each visible period has one matching pair.
            ViewModel.Subscribe();
        }

        protected override void OnDisappearing()
        {
            ViewModel.Unsubscribe();
            base.OnDisappearing();
        }
    }
}

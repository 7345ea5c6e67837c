/*
 * Builds the header row for a group in a task list: a title, a task counter and an expand/collapse
 * icon on a Grid, with a separator underneath. Initialize creates every control and the grid,
 * BuildLayout sets the fixed header height and installs the grid as the view, and SetBindings
 * links the controls to the bound group item through string paths. Tapping either the title or the
 * icon runs the same ChangeIsExpandedStateCommand, because both controls share one recognizer.
 */
using RealTime.ViewModels.TaskLocation;
using static RealTime.Resources.AppResources;
using CommonConstants = Common.Resources.AppResources.Constants;
using Colors = Common.Resources.AppResources.Colors;
using RealTime.Views.TaskSummary;
using Xamarin.Forms;
using Common.Infrastructure.Extensions;
using Common.UI.CustomControls;
using Common.UI.Converters;

namespace RealTime.Views.TaskLocation
{
    public class TaskLocationGroupHeaderCell : BaseCell
    {
        private ExtendedLabel _titleLabel;
        private Image _expandImage;
        private TapGestureRecognizer _expandGestureRecognizer;
        private ContentView _expandContentView;
        private TaskCounterView _taskCounterView;
        private Grid _rootGrid;
        private SeparatorView _headerSeperator;

        public TaskLocationGroupHeaderCell() : base(null) { }

        protected override void Initialize()
        {
            base.Initialize();
            // This one recognizer instance is added to both the title label and the icon's
            // container, so the single command binding in SetBindings covers both tap targets.
            _expandGestureRecognizer = new TapGestureRecognizer();
            _titleLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__titleLabel",
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                GestureRecognizers = { _expandGestureRecognizer },
                Padding = new Thickness { Left = CommonConstants.HorizontalPadding },
                Style = Styles.NotificationTypesGroupTitleLabelStyle
            };
            _headerSeperator = new SeparatorView(Colors.SeparatorColor);
            _taskCounterView = new TaskCounterView
            {
                AutomationId = $"{GetType().Name}__taskCounterView",
                MaxDigits = 3,
                IsWidthConstant = true
            };
            _expandImage = new Image
            {
                AutomationId = $"{GetType().Name}__expandImage",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = Constants.ExpandCollapseImageWidth
            };
            // The tap recognizer sits on this padded container rather than on the image, so the
            // tap area is the container's full requested width of twice HorizontalPadding.
            _expandContentView = new ContentView
            {
                AutomationId = $"{GetType().Name}__expandContentView",
                Padding = new Thickness { Right = CommonConstants.HorizontalPadding },
                WidthRequest = CommonConstants.HorizontalPadding * 2,
                Content = _expandImage,
                GestureRecognizers = { _expandGestureRecognizer }
            };
            // Column 0 is Star and takes the leftover width, so a long title truncates at its
            // tail, while columns 1 and 2 size to the counter and the icon. The separator is added
            // with left 0, right 3, top 1 and bottom 2, so it spans all three columns in the
            // Auto-height second row below the title.
            _rootGrid = new Grid
            {
                AutomationId = $"{GetType().Name}__rootGrid",
                BackgroundColor = Colors.Navi800,
                ColumnSpacing = DeviceExtensions.DeviceValue(5),
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = GridLength.Star },
                    new ColumnDefinition{ Width = GridLength.Auto },
                    new ColumnDefinition{ Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children =
                {
                    {_titleLabel, 0, 0},
                    {_taskCounterView, 1, 0},
                    {_expandContentView, 2, 0},
                    {_headerSeperator, 0, 3, 1, 2}
                }
            };
        }

        protected override void BuildLayout()
        {
            base.BuildLayout();
            Height = Constants.ListViewGroupHeaderHeight;
            View = _rootGrid;
        }

        protected override void SetBindings()
        {
            base.SetBindings();

            // These paths are plain strings resolved against the cell's BindingContext, so
            // renaming Title, IsExpandedStateIcon, ChangeIsExpandedStateCommand, Model.IsOverdue
            // or Model.Count is not caught at compile time.
            _titleLabel.SetBinding(Label.TextProperty, "Title");

            _expandImage.SetBinding(Image.SourceProperty, "IsExpandedStateIcon");
            _expandGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "ChangeIsExpandedStateCommand");

            // The converter maps IsOverdue true to the "overdue" image file and false to
            // "upcoming", so the counter's icon follows the group's overdue state.
            _taskCounterView.SetBinding(TaskCounterView.ImageSourceProperty, "Model.IsOverdue",
                converter: new GenericValueConverter<bool, ImageSource>((bool isOverdue) => ImageSource.FromFile(isOverdue ? "overdue" : "upcoming")));
            _taskCounterView.SetBinding(TaskCounterView.CountProperty, "Model.Count");
        }
    }
}

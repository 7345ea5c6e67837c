/*
 * A list cell for one location in a task summary: the location name on the left, then overdue and
 * to-do counters bound to its TaskSummaryLocationItemViewModel. The controls are created in
 * Initialize and used by BuildLayout and SetBindings, so those overrides rely on Initialize having
 * run first.
 */
namespace RealTime.Views.TaskSummary
{
    using Common.UI.CustomControls;
    using static RealTime.Resources.AppResources;
    using RealTime.ViewModels.TaskSummary;
    using Xamarin.Forms;

    public class TaskSummaryLocationItemCell : BaseCell<TaskSummaryLocationItemViewModel>
    {
        private Label _nameLabel;
        private TaskCounterView _todoCounter;
        private TaskCounterView _overdueCounter;
        private Grid _rootGrid;

        public TaskSummaryLocationItemCell() : base(null)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            _nameLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__nameLabel",
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = Styles.Labels.White12
            };

            // MaxDigits is set before IsWidthConstant in the initializer so that the fixed width
            // is measured from "999+". Counts above 999 are shown as "999+".
            _todoCounter = new TaskCounterView
            {
                AutomationId = GetType().Name + "__todoCounter",
                VerticalOptions = LayoutOptions.Center,
                MaxDigits = 3, 
                IsWidthConstant = true, 
                ImageSource = ImageSource.FromFile("upcoming")
            };

            _overdueCounter = new TaskCounterView
            {
                AutomationId = GetType().Name + "__overdueCounter",
                VerticalOptions = LayoutOptions.Center,
                MaxDigits = 3, 
                IsWidthConstant = true, 
                ImageSource = ImageSource.FromFile("overdue")
            };

            // The star column gives the truncating name all remaining width. The two counters keep
            // fixed widths at the right, overdue before to-do, so the counter columns line up from
            // row to row.
            _rootGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness { Left = Common.Resources.AppResources.Constants.HorizontalPadding, Right = 10 },

                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },

                Children =
                {
                    { _nameLabel, 0, 0 }, 
                    { _overdueCounter, 1, 0 }, 
                    { _todoCounter, 2, 0 }
                }
            };
        }

        protected override void BuildLayout()
        {
            base.BuildLayout();
            // The grid built in Initialize becomes the cell's content, so Initialize must have run
            // before this method.
            View = _rootGrid;
        }

        protected override void SetBindings()
        {
            // The base bindings are applied first, then the name and both counts are bound to the
            // view model's properties.
            base.SetBindings();

            _nameLabel.SetBinding(Label.TextProperty, "LocationName");
            _todoCounter.SetBinding(TaskCounterView.CountProperty, "TodoCount");
            _overdueCounter.SetBinding(TaskCounterView.CountProperty, "OverdueCount");
        }
    }
}

/*
 * Shows a single fixed, centered "no tasks" message as a list row with no data bindings.
 * Initialize creates the label and BuildLayout then makes it the cell's view, so the label must
 * exist before BuildLayout runs.
 */
using Common.Infrastructure.Extensions;
using Common.UI.Converters;
using Common.UI.CustomControls;
using RealTime.ViewModels.TaskLocation;
using static RealTime.Resources.AppResources;
using Xamarin.Forms;

namespace RealTime.Views.TaskLocation
{
    public class NoTasksItemCell : BaseCell
    {
        private readonly int _rowHeight = DeviceExtensions.DeviceValue(150);
        private ExtendedLabel _noTasksLabel;

        public NoTasksItemCell() : base(null) { }

        protected override void Initialize()
        {
            base.Initialize();

            _noTasksLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__noTasksLabel",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = MobileResources.NoTasks,
                Style = Styles.Labels.SecondGray22,
                HeightRequest = _rowHeight
            };
        }

        protected override void BuildLayout()
        {
            base.BuildLayout();
            // The cell Height and the label's HeightRequest share _rowHeight, so the label fills
            // the whole row and its centered text sits in the middle.
            Height = _rowHeight;
            View = _noTasksLabel;
        }
    }
}

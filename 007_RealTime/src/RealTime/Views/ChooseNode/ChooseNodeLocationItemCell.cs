/*
 * List cell that shows one location's name in a single label. The label is created and sized in
 * Initialize, becomes the cell's whole view in BuildLayout, gets its style in ApplyStyles, and
 * binds its text to the item's Name in SetBindings. Initialize must run before the other three,
 * because they all use the label it creates.
 */
using Common.UI.CustomControls;
using Common.UI.Extensions;
using static RealTime.Resources.AppResources;
using Xamarin.Forms;

namespace RealTime.Views.ChooseNode
{
    public class ChooseNodeLocationItemCell : BaseCell
    {
        private ExtendedLabel _itemNameLabel;

        protected override void Initialize()
        {
            Height = Constants.LocationsItemHeight;

            _itemNameLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__itemNameLabel",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };
        }

        protected override void BuildLayout()
        {
            View = _itemNameLabel;
        }

        protected override void ApplyStyles()
        {
            _itemNameLabel.SetStyle(Styles.HierarchyItemLabelStyle);
        }

        protected override void SetBindings()
        {
            base.SetBindings();

            _itemNameLabel.SetBinding(Label.TextProperty, "Name");
        }
    }
}

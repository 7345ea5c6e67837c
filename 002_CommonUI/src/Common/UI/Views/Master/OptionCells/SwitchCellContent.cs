/*
 * Shows a toggle menu entry as a horizontal row, with the option text on the left and a switch
 * pushed to the right end. The constructor builds both views, and SetBindings, which the hosting
 * cell calls, binds the text and the switch state.
 */
using Common.Enums;
using Common.Infrastructure;
using static Common.Resources.AppResources;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Common.UI.ViewModels.Master;
using Xamarin.Forms;

namespace Common.UI.Views.Master.OptionCells
{
    public class SwitchCellContent : StackLayout, IOptionCellContent
    {
        private readonly ExtendedLabel _label;
        private readonly ExtendedSwitch _switch;

        public SwitchCellContent()
        {
            Orientation = StackOrientation.Horizontal;

            _label = new ExtendedLabel()
            {
                AutomationId = string.Concat(GetType().Name, "__label"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            _label.SetStyle(Styles.MasterLabelStyle);
            Children.Add(_label);

            _switch = new ExtendedSwitch()
            {
                OnTintColor = Colors.Teal400,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            Children.Add(_switch);
        }

        public void SetBindings()
        {
            _label.SetBinding(Label.TextProperty, nameof(MasterOptionCellViewModel.Text));

            // IsToggled binds two-way by default, so flipping the switch writes the new value back
            // to IsEnabled on the view model.
            _switch.SetBinding(Switch.IsToggledProperty, nameof(SwitchOptionCellViewModel.IsEnabled));
        }
    }
}

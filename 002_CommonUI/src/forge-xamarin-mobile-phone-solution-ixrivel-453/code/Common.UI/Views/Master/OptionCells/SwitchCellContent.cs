using Common.Enums;
using Common.Infrastructure;
using Common.Resources.AppResources;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Common.ViewModels;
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
            _label.SetBinding(Label.TextProperty, nameof(BaseCellViewModel.Text));

            _switch.SetBinding(Switch.IsToggledProperty, nameof(BaseCellViewModel.IsEnabled));
        }
    }
}

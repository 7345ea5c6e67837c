using Common.Resources.AppResources;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Common.ViewModels;
using Xamarin.Forms;

namespace Common.UI.Views.Master.OptionCells
{
    public class HeaderLabelCellContent : ExtendedLabel, IOptionCellContent
    {
        public HeaderLabelCellContent()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            this.SetStyle(Styles.MasterHeaderLabelStyle);
        }

        public void SetBindings()
            => SetBinding(TextProperty, nameof(BaseCellViewModel.Text));
    }
}

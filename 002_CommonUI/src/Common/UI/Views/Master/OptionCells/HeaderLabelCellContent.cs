/*
 * Shows a menu header as one label with a fixed header style; only its text is bound, so selection
 * does not change its look.
 */
using static Common.Resources.AppResources;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Common.UI.ViewModels.Master;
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
            => this.SetBinding(TextProperty, nameof(MasterOptionCellViewModel.Text));
    }
}

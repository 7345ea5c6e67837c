/*
 * Shows a plain menu entry as one label whose text and style follow the view model.
 */
using static Common.Resources.AppResources;
using Common.UI.Converters;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Common.UI.ViewModels.Master;
using Xamarin.Forms;

namespace Common.UI.Views.Master.OptionCells
{
    public class LabelCellContent : ExtendedLabel, IOptionCellContent
    {
        public LabelCellContent()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            this.SetStyle(Styles.MasterLabelStyle);
        }

        /// <summary>
        /// Until this runs, the label keeps the constructor's MasterLabelStyle. Afterwards,
        /// IsSelected true switches it to MasterSelectedLabelStyle, and false switches it back to
        /// MasterLabelStyle.
        /// </summary>
        public void SetBindings()
        {
            this.SetBinding(TextProperty, nameof(MasterOptionCellViewModel.Text));

            this.SetBinding(StyleProperty, nameof(MasterOptionCellViewModel.IsSelected),
                            converter:
                            new GenericValueConverter<bool, LabelStyle>(isSelected =>
                                            isSelected ? Styles.MasterSelectedLabelStyle : Styles.MasterLabelStyle));
        }
    }
}

/*
 * Shows a sub-menu entry as a two-column grid: the option text in a star column and a details
 * arrow image in a fixed column on the right. The constructor builds and places both views.
 * SetBindings, which the hosting cell calls separately, binds the text, the selection style and
 * the arrow source.
 */
using static Common.Resources.AppResources;
using Common.UI.Converters;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Common.UI.ViewModels.Master;
using Xamarin.Forms;
using static Common.Infrastructure.Extensions.DeviceExtensions;

namespace Common.UI.Views.Master.OptionCells
{
    public class DetailedLabelCell : Grid, IOptionCellContent
    {
        private float _detailsImageHeight;
        private float _detailsImageWidth;
        private ExtendedLabel _optionExtendedLabel;
        private Image _detailsImage;

        public DetailedLabelCell()
        {
            // Icon sizes come from landscape constants passed through DeviceValue; the height
            // value also sets the width of the second column below.
            _detailsImageHeight = Constants.LandscapeDetailsArrowIconHeight.DeviceValue();
            _detailsImageWidth = Constants.LandscapeDetailsArrowIconWidth.DeviceValue();
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.CenterAndExpand;

            _optionExtendedLabel = new ExtendedLabel
            {
                AutomationId = string.Concat(GetType().Name, "__optionExtendedLabel"),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Style = Styles.MasterLabelStyle
            };

            _detailsImage = new Image
            {
                AutomationId = string.Concat(GetType().Name, "__detailsImage"),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = _detailsImageHeight,
                WidthRequest = _detailsImageWidth
            };

            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star},
                new ColumnDefinition { Width = new GridLength(_detailsImageHeight) }
            };

            // The label goes to column 0, row 0 by default, and the image to column 1.
            Children.Add(_optionExtendedLabel);
            Children.Add(_detailsImage, 1, 0);
        }

        public void SetBindings()
        {
            _optionExtendedLabel.SetBinding(ExtendedLabel.TextProperty, $"{nameof(MasterOptionCellViewModel.Text)}");

            // The selection flag picks the style: true gives MasterSelectedLabelStyle and false
            // gives MasterLabelStyle, the same style the constructor sets.
            _optionExtendedLabel.SetBinding(StyleProperty, $"{nameof(MasterOptionCellViewModel.IsSelected)}",
                                            converter:
                                            new GenericValueConverter<bool, LabelStyle>(isSelected =>
                                                            isSelected ? Styles.MasterSelectedLabelStyle : Styles.MasterLabelStyle));

            // The arrow image comes from the view model's DetailsArrow rather than a fixed
            // resource.
            _detailsImage.SetBinding(Image.SourceProperty, $"{nameof(MasterOptionCellViewModel.DetailsArrow)}");
        }
    }
}

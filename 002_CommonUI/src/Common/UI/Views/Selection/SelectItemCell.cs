/*
 * A selection-list row that shows an item's text on the left and a selection image on the right,
 * with a thin separator underneath. Initialize creates the label and the image, and BuildLayout
 * must run after it because it places those same instances. The row's text and image source come
 * from the binding context's "Text" and "IsSelectedImage" properties through SetBindings. Sizes
 * and paddings each pick one of two values through DeviceExtensions.OnDevice.
 */
using Common.Infrastructure.Extensions;
using Common.Resources;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Xamarin.Forms;

namespace Common.UI.Views.Selection
{
    /// <summary>
    /// Single item cell for item selection list
    /// </summary>
    public class SelectItemCell : ExtendedCell
    {
        #region Fields

        private Label _cellLabel;
        private Image _isSelectedImage;

        #endregion Fields

        #region Methods

        protected override void Initialize() 
        {
            _cellLabel = new Label
            {
                AutomationId = $"{GetType().Name}__cellLabel",
                VerticalOptions = LayoutOptions.Center,
            };

            // The label's look comes from the shared SelectItemLabel style rather than from local
            // settings.
            _cellLabel.SetStyle(AppResources.Styles.SelectItemLabel);

            _isSelectedImage = new Image
            {
                AutomationId = $"{GetType().Name}__isSelectedImage",
                Aspect = Aspect.AspectFit,
                HeightRequest = DeviceExtensions.OnDevice(20, 35),
                WidthRequest = DeviceExtensions.OnDevice(20, 41)
            };
        }

        protected override void BuildLayout()
        {
            // A fixed-width container keeps the label's space the same whether or not an image is
            // set, and EndAndExpand pushes it to the right edge.
            var imageContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Padding = 0,
                WidthRequest = DeviceExtensions.OnDevice(40, 53),
                Children =
                {
                    _isSelectedImage
                }
            };

            // The label and image container sit side by side; FillAndExpand lets this row take all
            // the space the cell leaves above the separator.
            var topSection = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Padding = DeviceExtensions.OnDevice(new Thickness(20, 0, 20, 0), new Thickness(60, 0, 40, 0)),
                Children =
                {
                    _cellLabel,
                    imageContainer
                }
            };

            // Spacing 0 keeps the separator directly under the row with no gap.
            View = new StackLayout
            {
                Children =
                {
                    topSection,
                    new SeparatorView(DeviceExtensions.OnDevice(0.5f, 1f))
                },
                Spacing = 0
            };
        }

        protected override void SetBindings()
        {
            base.SetBindings();

            // The label text and the image source are resolved from the binding context by path
            // name.
            _cellLabel.SetBinding(Label.TextProperty, "Text");
            _isSelectedImage.SetBinding(Image.SourceProperty, "IsSelectedImage");
        }

        #endregion Methods
    }
}

/*
 * Builds a list cell for one location. A two-column grid holds the name label on the left and a
 * details image in a fixed column on the right, with a separator across a thin bottom row.
 * Initialize creates the controls and then calls base.Initialize. BuildLayout places them in the
 * grid and sets it as the cell's view. ApplyStyles and SetBindings then style the label and bind
 * the label, grid background and image to the item's Name, CellBackgroundColor and DetailsArrow.
 */
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Common.UI.ViewModels.SelectLocation;
using Common.ViewModels.SelectLocation;
using Common.Resources;
using Xamarin.Forms;
using static Common.Resources.AppResources.Constants;

namespace Common.UI.Views.HostName.SelectLocation
{
    public class SelectLocationCell : BaseCell
    {
        ExtendedLabel _locationNameLabel;
        Image _detailsImage;
        Grid _contentGrid;

        /// <summary>
        /// Sizes pass through DeviceExtensions.DeviceValue, and the grid's right column is derived
        /// from the width value.
        /// </summary>
        float _detailsImageWidth = DeviceExtensions.DeviceValue(30);
        float _detailsImageHeight = DeviceExtensions.DeviceValue(10);

        SeparatorView _separatorView;

        public SelectLocationCell() : base(null)
        {
        }

        /// <summary>
        /// base.Initialize is called last, after every field read by BuildLayout, ApplyStyles and
        /// SetBindings has been created.
        /// </summary>
        protected override void Initialize()
        {
            _locationNameLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "_" + nameof(_locationNameLabel),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,

                Margin = new Thickness { Left = HorizontalPadding }
            };

            _detailsImage = new Image
            {
                AutomationId = GetType().Name + "_" + nameof(_detailsImage),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = _detailsImageWidth,
                WidthRequest = _detailsImageHeight
            };

            // The right column is 1.5 times the image width value, so a value of 30 gives a
            // 45-unit column. The label column takes the rest. The second row is exactly the
            // separator's default height.
            _contentGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{Width = new GridLength(_detailsImageWidth * 1.5, GridUnitType.Absolute) }
                },
                ColumnSpacing = 0,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition {Height = new GridLength(SeparatorView.DefaultHeight, GridUnitType.Absolute)}
                },
                RowSpacing = 0
            };

            _separatorView = new SeparatorView
            {
                AutomationId = GetType().Name + "_" + nameof(_separatorView)
            };

            base.Initialize();
        }

        protected override void BuildLayout()
        {
            base.BuildLayout();

            // Added without a position, so the label goes to column 0, row 0.
            _contentGrid.Children.Add(_locationNameLabel);
            _contentGrid.Children.Add(_detailsImage, 1, 0);
            // Spans columns 0 to 2 in row 1, so the separator runs under both the label and the
            // image.
            _contentGrid.Children.Add(_separatorView, 0, 2, 1, 2);

            View = _contentGrid;
        }

        protected override void ApplyStyles()
        {
            base.ApplyStyles();

            _locationNameLabel.SetStyle(AppResources.Styles.SelectItemLabel);
        }

        protected override void SetBindings()
        {
            base.SetBindings();

            // Paths are resolved against the cell's binding context, by the names of
            // SelectLocationItemViewModel's properties.
            _locationNameLabel.SetBinding(Label.TextProperty, nameof(SelectLocationItemViewModel.Name));
            _contentGrid.SetBinding(VisualElement.BackgroundColorProperty, nameof(SelectLocationItemViewModel.CellBackgroundColor));
            _detailsImage.SetBinding(Image.SourceProperty, nameof(SelectLocationItemViewModel.DetailsArrow));
        }
    }
}

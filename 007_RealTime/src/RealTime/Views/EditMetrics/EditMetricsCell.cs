/*
 * Builds one row of the edit-metrics list: a tappable check image, a colour square and a one-line
 * name, laid side by side in a three-column grid and bound to an EditMetricItemViewModel.
 * Initialize creates every control, so it must run before BuildLayout, which installs the grid as
 * the cell's view, and before SetBindings, which wires those same controls.
 */
using Common.Infrastructure.Extensions;
using Common.UI.CustomControls;
using RealTime.ViewModels.EditMetrics;
using static RealTime.Resources.AppResources;
using Xamarin.Forms;
using Constants = Common.Resources.AppResources.Constants;

namespace RealTime.Views.EditMetrics
{
    /// <summary>
    /// A metric on the edit-dashboard list: its check box, its colour and its name.
    /// </summary>
    public class EditMetricsCell : BaseCell<EditMetricItemViewModel>
    {
        /// <summary>
        /// One size serves the check image, the colour square and the check column's width, so all
        /// three stay in step when it changes.
        /// </summary>
        private readonly int _checkImageSize = DeviceExtensions.DeviceValue(22);
        private Image _checkImage;
        private ContentView _checkContentView;
        private TapGestureRecognizer _checkRecognizer;
        private BoxView _colorView;
        private Label _nameLabel;
        private Grid _rootGrid;

        public EditMetricsCell() : base(null)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            _checkImage = new Image
            {
                AutomationId = $"{GetType().Name}__checkImage",
                HeightRequest = _checkImageSize,
                WidthRequest = _checkImageSize,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            _checkRecognizer = new TapGestureRecognizer();
            // The column gets the full row height and a width of image size plus HorizontalPadding
            // on each side, so a tap anywhere in it fires the check command, not just a tap on the
            // image.
            _checkContentView = new ContentView
            {
                WidthRequest = _checkImageSize + Constants.HorizontalPadding * 2,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = _checkImage,
                GestureRecognizers = { _checkRecognizer }
            };
            _colorView = new BoxView
            {
                WidthRequest = _checkImageSize,
                HeightRequest = _checkImageSize,
                VerticalOptions = LayoutOptions.Center
            };
            _nameLabel = new ExtendedLabel($"{GetType().Name}__nameLabel")
            {
                VerticalOptions = LayoutOptions.Center,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = Styles.Labels.White15
            };
            // The two Auto columns take only what the check area and colour square need, and the
            // Star column gives the name the rest, where one line with TailTruncation cuts a long
            // name rather than growing the row; only right padding is set because the check column
            // already insets the image on its left.
            _rootGrid = new Grid
            {
                Padding = new Thickness { Right = Constants.HorizontalPadding },
                ColumnSpacing = Constants.HorizontalPadding,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children =
                {
                    { _checkContentView, 0, 0 },
                    { _colorView, 1, 0 },
                    { _nameLabel, 2, 0 }
                }
            };
        }

        protected override void BuildLayout()
        {
            base.BuildLayout();
            // _rootGrid is only assigned in Initialize, so without it the view would be null.
            View = _rootGrid;
        }

        protected override void SetBindings()
        {
            base.SetBindings();

            // Paths come from nameof on the view model, so they follow renames; the view model
            // decides which image marks a checked metric and what a tap on it does.
            _nameLabel.SetBinding(Label.TextProperty, nameof(Model.Name));
            _colorView.SetBinding(BoxView.ColorProperty, nameof(Model.Color));
            _checkImage.SetBinding(Image.SourceProperty, nameof(Model.CheckedImage));
            _checkRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(Model.CheckedCommand));
        }
    }
}

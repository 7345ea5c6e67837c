/*
 * Renders one selectable task type as a list row, with a check image on the left and a single-line
 * name on the right. Initialize builds the controls and the grid, BuildLayout installs the grid as
 * the view, and SetBindings ties the name, the check image, its AutomationId and the tap command
 * to TaskTypeItemViewModel. Because the paths use nameof, renaming those properties breaks the
 * build instead of the binding.
 */
using RealTime.ViewModels.TaskSettings;
using static RealTime.Resources.AppResources;
using Constants = Common.Resources.AppResources.Constants;
using Xamarin.Forms;
using Common.Infrastructure.Extensions;
using Common.UI.CustomControls;
using Common.UI.Converters;

namespace RealTime.Views.TaskSettings
{
	public class TaskTypeItemCell : BaseCell<TaskTypeItemViewModel>
	{
        private readonly int _checkImageSize = DeviceExtensions.DeviceValue(22);
        private Image _checkImage;
        private ContentView _checkContentView;
        private TapGestureRecognizer _checkRecognizer;
        private Label _nameLabel;
        private Grid _rootGrid;

        public TaskTypeItemCell() : base(null)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();

            _checkImage = new Image
            {
                HeightRequest = _checkImageSize,
                WidthRequest = _checkImageSize,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            _checkRecognizer = new TapGestureRecognizer();
            // The container's width is _checkImageSize plus HorizontalPadding on each side, and it
            // fills the row height. The recognizer attached to it therefore catches taps around
            // the image, not only taps on the image itself.
            _checkContentView = new ContentView
            {
                WidthRequest = _checkImageSize + Constants.HorizontalPadding * 2,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = _checkImage
            };
            _checkContentView.GestureRecognizers.Add(_checkRecognizer);
            _nameLabel = new ExtendedLabel
            {
                VerticalOptions = LayoutOptions.Center,
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = Styles.Labels.White15
            };
            // Column 0 is Auto, so it takes the container's requested width. Column 1 is Star and
            // gives the name label all the remaining width up to the grid's right padding, where
            // TailTruncation cuts off long names.
            _rootGrid = new Grid
            {
                Padding = new Thickness
                {
                    Right = Constants.HorizontalPadding
                },
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition
                    {
                        Width = GridLength.Auto
                    },
                    new ColumnDefinition
                    {
                        Width = GridLength.Star
                    }
                },
                Children =
                {
                    {_checkContentView, 0, 0},
                    {_nameLabel, 1, 0}
                }
            };
        }

        protected override void BuildLayout()
        {
            base.BuildLayout();
            View = _rootGrid;
        }

        protected override void SetBindings()
        {
            base.SetBindings();

            _nameLabel.SetBinding(Label.TextProperty, nameof(Model.Name));

            // When IsChecked is true the converter loads the "checked" file, and when it is false
            // it loads "unchecked". The image swaps whenever the binding sees IsChecked change.
            _checkImage.SetBinding(Image.SourceProperty, nameof(Model.IsChecked),
                converter: new GenericValueConverter<bool, ImageSource>((bool isChecked) => ImageSource.FromFile(isChecked ? "checked" : "unchecked")));
            // AutomationId is also bound to IsChecked. The converter is created with the image's
            // AutomationId as it stands when SetBindings runs.
            _checkImage.SetBinding(AutomationIdProperty, nameof(Model.IsChecked),
                converter: new AutomationCheckedStatusConverter(_checkImage.AutomationId));
            _checkRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, nameof(Model.CheckCommand));
        }
    }
}

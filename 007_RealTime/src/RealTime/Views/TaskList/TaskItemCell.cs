/*
 * Builds a list cell that shows a task's status image, its start and due times, its name and its
 * description, all bound by property name to the cell's binding context. Initialize creates every
 * control and the grid, and BuildLayout, ApplyStyles and SetBindings then work on those fields, so
 * Initialize has to run before any of them. BuildLayout places the controls in one of two
 * arrangements, chosen by Device.Idiom. On a phone, the time line sits above the name and spans
 * both text columns. On any other idiom, the times get their own column beside the name.
 */
using Common.Infrastructure.Extensions;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using RealTime.Resources;
using Xamarin.Forms;

namespace RealTime.Views.TaskList
{
	public class TaskItemCell : BaseCell
	{
		/// <summary>
		/// The dash goes between the start and due times and starts hidden; only a phone binds its
		/// visibility.
		/// </summary>
		private ExtendedLabel _nameLabel,
							  _descriptionLabel,
							  _dueTimeLabel,
							  _startTimeLabel,
							  _dashLabel;

		private Image _statusImage;
        private Grid _rootGrid;
        private StackLayout _timeStackLayout, _nameAndDescriptionStackLayout;

        protected override void Initialize()
		{
            // The row height comes from a shared constant rather than being measured from the
            // content.
            Height = AppResources.Constants.TaskItemHeight;

            // The name and description truncate at the tail, so long text ends in an ellipsis on
            // one line; the time labels leave LineBreakMode at its default.
            _nameLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__nameLabel",
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            _descriptionLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__descriptionLabel",
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            _dueTimeLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__dueTimeLabel",
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };

            _startTimeLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__startTimeLabel",
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
            };

            // IsVisible = false stays in force on non-phone idioms, because SetBindings binds this
            // label's visibility only when Device.Idiom is Phone.
            _dashLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__dashLabel",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Text = "-",
                IsVisible = false
            };

            // DeviceExtensions.OnDevice picks one of two values for both VerticalOptions and the
            // top margin, pairing Start with a top margin of HorizontalPadding and Center with a
            // top margin of 0.
            _statusImage = new Image
            {
                AutomationId = GetType().Name + "__statusImage",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = DeviceExtensions.OnDevice(LayoutOptions.Start,LayoutOptions.Center),
                Margin = new Thickness { Left = Common.Resources.AppResources.Constants.HorizontalPadding, Top = DeviceExtensions.OnDevice(Common.Resources.AppResources.Constants.HorizontalPadding, 0) }
            };

            // Row 0 takes all height left over after row 1, which is exactly
            // SeparatorView.DefaultHeight. The columns are a fixed image column of 50 or 60, a
            // fixed time column of 70 or 100, and a star column that fills the rest.
            _rootGrid = new Grid
            {
                AutomationId = GetType().Name + "__rootGrid",
                Padding = 0,
                RowSpacing = 0,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(Common.UI.CustomControls.SeparatorView.DefaultHeight, GridUnitType.Absolute) }
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(DeviceExtensions.OnDevice(50,60), GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(DeviceExtensions.OnDevice(70,100), GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            // The children are in reading order, start then dash then due, so a horizontal layout
            // reads as "start - due".
            _timeStackLayout = new StackLayout
            {
                AutomationId = GetType().Name + "__timeStackLayout",
                Orientation = DeviceExtensions.OnDevice(StackOrientation.Horizontal, StackOrientation.Vertical),
                VerticalOptions = LayoutOptions.Center,
                Children = { _startTimeLabel, _dashLabel, _dueTimeLabel }
            };

            _nameAndDescriptionStackLayout = new StackLayout
            {
                AutomationId = GetType().Name + "__nameAndDescriptionStackLayout",
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                Children = { _nameLabel, _descriptionLabel }
            };

        }
        protected override void BuildLayout()
		{
            // Grid.Children.Add(view, left, right, top, bottom) uses exclusive right and bottom,
            // so (1, 3, 0, 1) covers columns 1 and 2 of row 0.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                // Insert at index 0 puts the time line above the name and description inside the
                // same vertical stack.
                _nameAndDescriptionStackLayout.Children.Insert(0, _timeStackLayout);
                _rootGrid.Children.Add(_nameAndDescriptionStackLayout, 1, 3, 0, 1);
            }

            else
            {
                // Here the time stack fills column 1 and the text fills column 2, both in row 0.
                _rootGrid.Children.Add(_timeStackLayout, 1, 2, 0, 1);
                _rootGrid.Children.Add(_nameAndDescriptionStackLayout, 2, 3, 0, 1);
            }

            // The image spans rows 0 and 1 in column 0, so the separator in columns 1–2 of row 1
            // starts to the right of the image and runs under the text only.
            _rootGrid.Children.Add(_statusImage, 0, 1, 0, 2);
            _rootGrid.Children.Add(new SeparatorView(), 1, 3, 1, 2);

            View = _rootGrid;
        }
        protected override void ApplyStyles()
		{
			// The description, the start time and the dash share NodeTitleLabelStyle, so they
			// render alike.
			_nameLabel.SetStyle(AppResources.Styles.NodeNameLabelStyle);
			_descriptionLabel.SetStyle(AppResources.Styles.NodeTitleLabelStyle);
			_dueTimeLabel.SetStyle(AppResources.Styles.DueTimeLabelStyle);
            _startTimeLabel.SetStyle(AppResources.Styles.NodeTitleLabelStyle);
            _dashLabel.SetStyle(AppResources.Styles.NodeTitleLabelStyle);
        }
        protected override void SetBindings()
		{
			// Base bindings are set first; the label bindings below resolve against the same
			// binding context.
			base.SetBindings();

			_nameLabel.SetBinding(Label.TextProperty, "Name");
			_descriptionLabel.SetBinding(Label.TextProperty, "Description");
			// A false IsDescriptionVisible hides the description, and the name alone is left in
			// the stack.
			_descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDescriptionVisible");
			_statusImage.SetBinding(Image.SourceProperty, "StatusImageSource");
			_dueTimeLabel.SetBinding(Label.TextProperty, "DueTimeString");
            _startTimeLabel.SetBinding(Label.TextProperty, "StartTimeString");
            _startTimeLabel.SetBinding(VisualElement.IsVisibleProperty, "IsStartTimeVisible");
            // On non-phone idioms the dash is never bound, so it stays hidden even when a start
            // time is shown.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                _dashLabel.SetBinding(VisualElement.IsVisibleProperty, "IsStartTimeVisible");
            }
		}
	}
}

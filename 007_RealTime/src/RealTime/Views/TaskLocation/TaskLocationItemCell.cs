/*
 * Renders one task-location picker item: name and description on the left, due date and optional
 * due time on the right, and a separator below. Unlike the task list cell, Initialize builds the
 * controls and also places them in RootGrid. BuildLayout only sets the row height and makes
 * RootGrid the View. RootGrid and HeaderSeperator are public, so TaskLocationOpenAppItemCell can
 * reshape them after calling base.Initialize. Most bindings go through the "Model" path, and
 * converters turn the nullable DueDate into text.
 */
using System;
using System.Globalization;
using Common.Infrastructure.Extensions;
using Common.UI.Converters;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using RealTime.Resources;
using Xamarin.Forms;

namespace RealTime.Views.TaskLocation
{
    public class TaskLocationItemCell : BaseCell
    {
        // Labels
        private ExtendedLabel _nameLabel, _descriptionLabel, _dateLabel, _timeLabel;

        // layouts
        private StackLayout _nameAndDescriptionLayout;

        /// <summary>
        /// Must be created (in Initialize) before BuildLayout, which assigns it as the cell's View.
        /// </summary>
        public Grid RootGrid { get; set; }

        public SeparatorView HeaderSeperator { get; set; }

        protected override void Initialize()
        {
            base.Initialize();

            // Labels
            _nameLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__nameLabel",
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = AppResources.Styles.Labels.White15
            };

            _descriptionLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__descriptionLabel",
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = AppResources.Styles.Labels.Gray12
            };

            // Layouts
            _nameAndDescriptionLayout = new StackLayout
            {
                AutomationId = GetType().Name + "__nameAndDescriptionLayout",
                VerticalOptions = LayoutOptions.Center,
                Children = { _nameLabel, _descriptionLabel },
            };

            // The date hugs the bottom of row 0 and the time hugs the top of row 1, and each has
            // half the stack's Spacing as a margin. The gap between them therefore equals the gap
            // between the name and description; with Spacing 6, each side gets 3.
            _dateLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__dateLabel",
                Margin = new Thickness { Bottom = _nameAndDescriptionLayout.Spacing / 2 },
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.End,
                Style = AppResources.Styles.Labels.Gray12
            };

            HeaderSeperator = new SeparatorView(Common.Resources.AppResources.Colors.SeparatorColor);

            // Starts hidden; the binding to Model.DisplayDueTime decides whether the time shows.
            _timeLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__timeLabel",
                Margin = new Thickness { Top = _nameAndDescriptionLayout.Spacing / 2 },
                HorizontalTextAlignment = TextAlignment.End,
                IsVisible = false,
                Style = AppResources.Styles.Labels.Gray12
            };

            // The right text column is 70 passed through DeviceExtensions.DeviceValue and
            // multiplied by FontScalingFactor, so a factor of 1.5 makes it 1.5 times wider for
            // larger fonts. Rows 0 and 1 split the height left after the Auto separator row
            // evenly.
            RootGrid = new Grid
            {
                AutomationId = GetType().Name + "_RootGrid",
                ColumnSpacing = 0,
                RowSpacing = 0,
                HeightRequest = AppResources.Constants.NewListViewRowHeight,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = Common.Resources.AppResources.Constants.HorizontalPadding },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition{ Width = new GridLength(DeviceExtensions.DeviceValue(70) * DependencyService.Resolve<Common.Infrastructure.Interfaces.IDeviceInfo>().FontScalingFactor, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = Common.Resources.AppResources.Constants.HorizontalPadding }
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {  Height = new GridLength(0.5, GridUnitType.Star) },
                    new RowDefinition {  Height = new GridLength(0.5, GridUnitType.Star) },
                    new RowDefinition {  Height = GridLength.Auto },
                }
            };

            // The name and description span rows 0 and 1 of column 1, centred across both.
            RootGrid.Children.Add(_nameAndDescriptionLayout, 1, 2, 0, 2);
            // The (view, left, top) overload places the date in the single cell at column 2, row
            // 0.
            RootGrid.Children.Add(_dateLabel, 2, 0);

            // The separator spans all four columns, including both padding columns, in the Auto
            // row 2.
            RootGrid.Children.Add(HeaderSeperator, 0, 4, 2, 3);
            // The time label sits in a zero-padding ContentView at column 2, row 1, under the
            // date.
            RootGrid.Children.Add(new ContentView { Padding = 0, Content = _timeLabel }, 2, 1);
        }

        protected override void BuildLayout()
        {
            base.BuildLayout();

            // Height is set here from the same constant as RootGrid.HeightRequest, so the cell and
            // the grid agree on the row height.
            Height = AppResources.Constants.NewListViewRowHeight;
            View = RootGrid;
        }

        protected override void SetBindings()
        {
            base.SetBindings();

            // Name binds on the item itself, while the description and dates read through its
            // Model.
            _nameLabel.SetBinding(Label.TextProperty, "Name");
            _descriptionLabel.SetBinding(Label.TextProperty, "Model.TaskDescription");
            // A null DueDate gives null text. Otherwise the date is formatted with AppSettings'
            // LocationDateFormat under the invariant culture, so the result does not depend on the
            // device locale.
            _dateLabel.SetBinding(Label.TextProperty, "Model.DueDate", converter: new GenericValueConverter<DateTime?, string>(date => date.HasValue ? date.Value.ToString(RealTime.AppSettings.Instance.LocationDateFormat, CultureInfo.InvariantCulture) : null));
            // "t" is the short time pattern, which for the invariant culture is HH:mm, so 14:05
            // shows as "14:05".
            _timeLabel.SetBinding(Label.TextProperty, "Model.DueDate", converter: new GenericValueConverter<DateTime?, string>(date => (date.HasValue) ? date.Value.ToString("t", CultureInfo.InvariantCulture) : null));
            _timeLabel.SetBinding(VisualElement.IsVisibleProperty, "Model.DisplayDueTime");
        }

    }
}

/*
 * Shows a two-part footer note. The first label's text is bound to the view model's server version
 * note, and the second shows a fixed resource string. Initialize creates the labels and their
 * stack. BuildLayout, ApplyStyles and the binding methods then work on those fields, so Initialize
 * has to run first or they hit null references.
 */
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.Converters;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using Common.UI.ViewModels.HostName;
using Xamarin.Forms;

namespace Common.UI.Views.HostName
{
    public class NoteFooter : BaseView
    {
        private StackLayout _noteStackLayout;
        private Label _noteBeginPartLabel;
        private Label _noteEndPartLabel;

        private readonly int _verticalPadding = 0.OnDevice(10);

        public override void Initialize()
        {
            base.Initialize();

            // Holds the bound beginning of the note. Its text is only filled in SetBindings, once
            // a binding context is set.
            _noteBeginPartLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__noteBeginPartLabel",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };

            _noteEndPartLabel = new ExtendedLabel
            {
                AutomationId = $"{GetType().Name}__noteEndPartLabel",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Text = CommonResources.HostNameFooterNoteEndPart
            };

            // Both labels sit in this stack, so the orientation binding set in AddBindings can
            // place them side by side or stacked.
            _noteStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(Constants.LoginFormHorizontalPadding, _verticalPadding),
                Spacing = 0.OnNarrowScreen(2, 500f),
                Children =
                {
                    _noteBeginPartLabel,
                    _noteEndPartLabel
                }
            };
        }

        public override void BuildLayout()
        {
            base.BuildLayout();

            Content = new ContentView
            {
                Content = _noteStackLayout,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            // The footer height stays 45 whatever the stack's orientation is.
            HeightRequest = 45;
        }

        public override void ApplyStyles()
        {
            base.ApplyStyles();

            _noteBeginPartLabel.SetStyle(Styles.FooterLabel);
            _noteEndPartLabel.SetStyle(Styles.FooterLabel);
        }

        public override void SetBindings()
        {
            base.SetBindings();

            // The binding path is the property name, so renaming the view model property through
            // nameof keeps this binding in step.
            _noteBeginPartLabel.SetBinding(Label.TextProperty, nameof(HostNameViewModel.ServerVersionNoteBeginPart));
        }

        public override void AddBindings()
        {
            base.AddBindings();

            // OnNarrowScreen gets a 500 width threshold and two actions. The first binds the
            // stack's orientation to an Orientation source through the converter, and the second
            // fixes it to horizontal.
            DeviceExtensions.OnNarrowScreen(
                () => _noteStackLayout.SetBinding(StackLayout.OrientationProperty, "Orientation", converter: new DeviceOrientationToStackLayoutOrientation()),
                () => _noteStackLayout.Orientation = StackOrientation.Horizontal,
                500f);
        }

        public override void RemoveBindings()
        {
            // Removes the orientation binding before the base teardown. The null passes no second
            // action to OnDevice.
            DeviceExtensions.OnDevice(() => _noteStackLayout.RemoveBinding(StackLayout.OrientationProperty), null);
            base.RemoveBindings();
        }
    }
}

/*
 * Pop-up banner that slides down from the top over a dimmed overlay and slides back up to hide.
 * Its text, tap command and visibility are bindable properties. Their change handlers push the
 * values into the private label, the overlay's tap recognizer and the slide animations. Initialize
 * must create the controls before BuildLayout places them in an AbsoluteLayout that clips its
 * bounds, so the banner stays out of sight while it sits above the top edge.
 */
using System.Windows.Input;
using Common.Helpers;
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.Views;
using Xamarin.Forms;
using BindableObject = Xamarin.Forms.BindableObject;
using AbsoluteLayout = Xamarin.Forms.AbsoluteLayout;

namespace RealTime.Views.DrillDown2
{
    public class InfoPopupView : BaseView
    {
        private Common.UI.CustomControls.ExtendedLabel _infoLabel;
        private Frame _infoFrame;
        private BoxView _infoOverlay;
        private TapGestureRecognizer _infoGestureRecognizer;

        public static readonly BindableProperty TextProperty =
            BindingHelper.Create<InfoPopupView, string>(nameof(TextProperty), null, TextPropertyChanged);

        public static readonly BindableProperty CommandProperty =
            BindingHelper.Create<InfoPopupView, ICommand>(nameof(CommandProperty), null, CommandPropertyChanged);

        public static readonly BindableProperty IsInfoPopupVisibleProperty =
            BindingHelper.Create<InfoPopupView, bool>(nameof(IsInfoPopupVisibleProperty), false, IsInfoPopupVisiblePropertyChanged);

        public override void Initialize()
        {
            base.Initialize();

            // Holds the pop-up text; its measured height decides the frame height when the pop-up
            // is shown.
            _infoLabel = new Common.UI.CustomControls.ExtendedLabel { Style = RealTime.Resources.AppResources.Styles.Labels.White14 };
            _infoFrame = new Frame
            {
                Padding = new Thickness(
                    Constants.HorizontalPadding,
                    14.DeviceValue()),
                CornerRadius = 6f,
                HeightRequest = 0,
                BackgroundColor = Colors.Navi900,
                Content = _infoLabel,
                HasShadow = false
            };
            // Tapping anywhere on the dimmed overlay runs the bound command.
            _infoGestureRecognizer = new TapGestureRecognizer();
            _infoOverlay = new BoxView
            {
                BackgroundColor = Color.Black,
                Opacity = 0,
                GestureRecognizers = { _infoGestureRecognizer }
            };
        }

        public override void BuildLayout()
        {
            base.BuildLayout();

            // Hidden until IsInfoPopupVisible becomes true.
            IsVisible = false;
            Content = new AbsoluteLayout
            {
                IsClippedToBounds = true,
                BackgroundColor = Color.Transparent,
                Padding = 0,
                VerticalOptions = LayoutOptions.Fill,
                Children =
                {
                    _infoOverlay,
                    _infoFrame
                }
            };

            // With proportional size, width 1 and height 1 make the overlay fill the whole layout.
            AbsoluteLayout.SetLayoutBounds(_infoOverlay, new Rectangle(
                0,
                0,
                1,
                1));
            AbsoluteLayout.SetLayoutFlags(_infoOverlay, AbsoluteLayoutFlags.SizeProportional);

            // Full proportional width with automatic height; the show and hide handlers later set
            // the frame's rectangle directly.
            AbsoluteLayout.SetLayoutBounds(_infoFrame, new Rectangle(
                0,
                0,
                1,
                AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(_infoFrame, AbsoluteLayoutFlags.WidthProportional);
        }

        private static void TextPropertyChanged(BindableObject target, object oldValue, object newValue)
        {
            // A null value fails the string pattern, so clearing the binding leaves the previous
            // text in the label.
            if (target is InfoPopupView infoView && newValue is string text)
            {
                infoView._infoLabel.Text = text;
            }
        }

        private static void CommandPropertyChanged(BindableObject target, object oldValue, object newValue)
        {
            // As with the text, a null command is ignored and the previous command stays attached.
            if (target is InfoPopupView infoView && newValue is ICommand command)
            {
                infoView._infoGestureRecognizer.Command = command;
            }
        }

        private static async void IsInfoPopupVisiblePropertyChanged(BindableObject target, object oldValue, object newValue)
        {
            if (target is InfoPopupView infoPopupView && newValue is bool isInfoPopupVisible)
            {
                if (isInfoPopupVisible)
                {
                    // The parent's width is used as the screen width and becomes the frame width.
                    var screenWidth = (infoPopupView.Parent as VisualElement).Width;
                    // Height is left unlimited so the label wraps within the width left after
                    // horizontal padding.
                    var labelSizeRequest = infoPopupView._infoLabel.Measure(
                        screenWidth - infoPopupView._infoFrame.Padding.HorizontalThickness,
                        double.MaxValue,
                        MeasureFlags.IncludeMargins);
                    // For example, a label measuring 40 with vertical padding of 28 gives a frame
                    // 68 high.
                    var frameHeight = labelSizeRequest.Request.Height +
                        infoPopupView._infoFrame.Padding.VerticalThickness;

                    infoPopupView.IsVisible = true;
                    // The frame is placed just above the top edge (y = -68 in that example) so it
                    // can slide down into view.
                    infoPopupView._infoFrame.Layout(new Rectangle(
                                     0,
                                     -frameHeight,
                                     screenWidth,
                                     frameHeight));

                    // The fade and the slide start together and are not awaited, so the handler
                    // returns while both run.
                    _ = infoPopupView._infoOverlay.FadeTo(0.3);
                    _ = infoPopupView._infoFrame.LayoutTo(new Rectangle(
                                           0,
                                           0,
                                           screenWidth,
                                           frameHeight));
                }
                else
                {
                    _ = infoPopupView._infoOverlay.FadeTo(0);
                    // The frame slides up by its own current height, and only after that finishes
                    // is the view hidden, so the slide stays visible while it runs.
                    await infoPopupView._infoFrame.LayoutTo(new Rectangle(
                                     0,
                                     -infoPopupView._infoFrame.Height,
                                     infoPopupView.Width,
                                     infoPopupView._infoFrame.Height)).ConfigureAwait(false);

                    infoPopupView.IsVisible = false;
                }
            }
        }
    }
}

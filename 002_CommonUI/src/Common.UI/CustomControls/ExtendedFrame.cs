/*
 * Adds a bindable border width, optional per-corner rounding and a circle flag to Frame, stored
 * for other code to read.
 */
using Common.Helpers;
using Common.UI.Enums;
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  A frame with a border width and rounded corners chosen one by one.
    /// </summary>
    public class ExtendedFrame : Frame
    {
        public static readonly BindableProperty BorderWidthProperty = BindingHelper.Create<ExtendedFrame, float>(nameof(BorderWidth));
        /// <summary>
        /// A nullable (corners, radius) tuple: null means no custom corners, and a single radius
        /// comes with the chosen corners.
        /// </summary>
        public static readonly BindableProperty CustomCornersProperty = BindingHelper.Create<ExtendedFrame, (ViewCorners corners, float radius)?>(nameof(CustomCorners));
        public static readonly BindableProperty IsCircleProperty = BindingHelper.Create<ExtendedFrame, bool>(nameof(IsCircle));

        public float BorderWidth { get => (float)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }

        public (ViewCorners corners, float radius)? CustomCorners { get => ((ViewCorners corners, float radius)?)GetValue(CustomCornersProperty); set => SetValue(CustomCornersProperty, value); }

        /// <summary>
        /// IsCircle and CustomCorners are independent; this class does not make one override the
        /// other.
        /// </summary>
        public bool IsCircle { get => (bool)GetValue(IsCircleProperty); set => SetValue(IsCircleProperty, value); }
    }
}

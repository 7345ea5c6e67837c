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
        public static readonly BindableProperty BorderWidthProperty = BindingHelper.Create<ExtendedFrame, double>(nameof(BorderWidth));
        public static readonly BindableProperty CustomCornersProperty = BindingHelper.Create<ExtendedFrame, (ViewCorners, float)?>(nameof(CustomCorners));
        public static readonly BindableProperty IsCircleProperty = BindingHelper.Create<ExtendedFrame, bool>(nameof(IsCircle));

        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }

        public (ViewCorners, float)? CustomCorners { get => ((ViewCorners, float)?)GetValue(CustomCornersProperty); set => SetValue(CustomCornersProperty, value); }

        public bool IsCircle { get => (bool)GetValue(IsCircleProperty); set => SetValue(IsCircleProperty, value); }
    }
}

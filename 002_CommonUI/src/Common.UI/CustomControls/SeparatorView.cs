using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  A thin line between rows.
    /// </summary>
    public class SeparatorView : BoxView
    {
        public const double DefaultHeight = 1;

        public SeparatorView()
            : this((float)DefaultHeight)
        {
        }

        public SeparatorView(Color color)
            : this()
        {
            Color = color;
        }

        public SeparatorView(float height)
        {
            HeightRequest = height;
            Color = Common.Resources.AppResources.Colors.SeparatorColor;
        }
    }
}

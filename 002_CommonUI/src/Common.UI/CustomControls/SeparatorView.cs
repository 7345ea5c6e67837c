/*
 * Every constructor ends in the one that takes a height and a colour. That constructor sets the
 * requested height and fills the view with a box of the colour; values left out default to a
 * height of 1 and the app's separator colour.
 */
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  A thin line between rows, inset by its padding.
    /// </summary>
    public class SeparatorView : ContentView
    {
        public const double DefaultHeight = 1;

        public SeparatorView()
            : this(Common.Resources.AppResources.Colors.SeparatorColor)
        {
        }

        public SeparatorView(Color color)
            : this(DefaultHeight, color)
        {
        }

        public SeparatorView(float height)
            : this(height, Common.Resources.AppResources.Colors.SeparatorColor)
        {
        }

        public SeparatorView(double height, Color color)
        {
            HeightRequest = height;
            Content = new BoxView { Color = color };
        }
    }
}

/*
 * A StackLayout that also carries an OffsetHeightDp value.
 */
using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    public class ScrollViewContent : StackLayout
    {
        public float OffsetHeightDp { get; set; }
    }
}

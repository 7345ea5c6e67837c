/*
 * Platform measurements: a view's rectangle, and the width of text drawn in a font element.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Common.Infrastructure.Interfaces
{
    public interface IViewSizeProvider
    {
        Rectangle GetViewRectangle(View view);

        float GetTextWidth(IFontElement element, string text);
    }
}

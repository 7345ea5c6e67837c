using Xamarin.Forms;

namespace Common.Infrastructure.Interfaces
{
    public interface IViewSizeProvider
    {
        double GetTextWidth(Label label, string text);
    }
}

/*
 * A platform check of whether the list view row at an index is fully visible.
 */
using Xamarin.Forms;

namespace Common.UI.Interfaces
{
    public interface IListViewPlatformHelper
    {
        bool IsCellFullyVisible(ListView listView, int index);
    }
}

/*
 * Lets shared code ask whether a list row is fully visible. It takes the Forms ListView's Android
 * renderer and passes that renderer's native ListView to IsCellFullyVisibleAt.
 */
using Common.UI.Droid.Extensions;
using Common.UI.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.Dependency(typeof(Common.UI.Droid.DependencyServices.ListViewPlatformHelper))]

namespace Common.UI.Droid.DependencyServices
{
    public class ListViewPlatformHelper : IListViewPlatformHelper
    {
        public bool IsCellFullyVisible(ListView listView, int itemIndex)
        {
            // The cast requires a ListViewRenderer; derived renderers such as the draggable list
            // renderer also pass.
            var platformList = (ListViewRenderer)Platform.GetRenderer(listView);
            var listViewControl = platformList.Control;
            return listViewControl.IsCellFullyVisibleAt(itemIndex);
        }
    }
}

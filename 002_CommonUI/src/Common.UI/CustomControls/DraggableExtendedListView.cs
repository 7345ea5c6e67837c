using Xamarin.Forms;

namespace Common.UI.CustomControls
{
    /// <summary>
    ///  A list whose rows can be dragged to another place.
    /// </summary>
    public class DraggableExtendedListView : ListView
    {
        public bool IsDragEnabled { get; set; }
    }
}

/*
 * Tells whether a list row lies entirely above the bottom edge of the native list, by comparing
 * the screen positions of the row's child view and of the list.
 */
using Android.Views;
using Android.Widget;

namespace Common.UI.Droid.Extensions
{
    public static class ListViewExtensions
    {
        private const int YCoordinateScreenLocationIndex = 1;
        
        public static bool IsCellFullyVisibleAt(this ListView listView, int itemIndex)
        {
            var adjustedItemIndex = itemIndex + 1;
            // Child views exist only for rows on screen and are indexed from the first visible
            // position. With item 5 and first visible position 3, child 3 is read. A row that is
            // off screen gives null, and the method returns false.
            var cell = listView?.GetChildAt(adjustedItemIndex - listView.FirstVisiblePosition);

            if (cell != null)
            {
                var listViewLocation = new int[2];
                listView.GetLocationOnScreen(listViewLocation);

                var cellLocation = new int[2];
                cell.GetLocationOnScreen(cellLocation);

                // Only bottom edges are compared, so a row that is cut off at the top still counts
                // as visible.
                return (cellLocation[YCoordinateScreenLocationIndex] + cell.Height) <= (listViewLocation[YCoordinateScreenLocationIndex] + listView.Height);
            }

            return false;
        }
    }
}

/*
 * A string-keyed store of Android bitmaps that can be checked, read and filled, plus a pop
 * operation bounded by a count.
 */
using Android.Graphics;

namespace Common.UI.Droid.CustomControlRenderers
{
    public interface IImageCache
    {
        bool BitmapIsCached(string key);

        Bitmap GetBitmap(string key);

        void CacheBitmap(string key, Bitmap bitmap);

        void PopCache(int maxCount);
    }
}

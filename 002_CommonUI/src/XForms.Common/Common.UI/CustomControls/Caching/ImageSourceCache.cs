/*
 * Keeps a static, process-wide map from resource id to ImageSource, so repeated lookups reuse one
 * object instead of calling ImageSourceHelper again. A lookup checks the map first. A miss loads
 * through ImageSourceHelper and stores the result, first evicting a chunk of entries when the map
 * is full. Lowering CacheSize trims the map at once, and Flush empties it.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Helpers;
using Xamarin.Forms;

namespace Common.UI.CustomControls.Caching
{

    public static class ImageSourceCache
    {
        private static readonly IDictionary<string, ImageSource> CachedItems = new Dictionary<string, ImageSource>();
        private static int _maxCacheSize = 10;
        private const int DefaultChunkSize = 5;

        public static int CacheSize 
        {
            get
            {
                return _maxCacheSize;
            }
            set
            {
                _maxCacheSize = value;

                // Lowering the limit below the current count removes exactly the surplus: with 10
                // entries, setting CacheSize to 6 removes the first 4 enumerated keys.
                if (_maxCacheSize < CachedItems.Count)
                {
                    FlushChunkFromBeginning(CachedItems.Count - _maxCacheSize);
                }
            }
        }

        public static ImageSource GetImageSource(string resourceId, string folderName = "")
        {
            // The key is the resource id alone, so a later request for the same id with a
            // different folder returns the image cached first.
            if (CachedItems.ContainsKey(resourceId))
            {
                return CachedItems[resourceId];
            }

            // A full cache drops DefaultChunkSize entries before adding. With the default limit of
            // 10, the eleventh distinct id leaves 6 entries, not 10.
            if (_maxCacheSize <= CachedItems.Count)
            {
                FlushChunkFromBeginning(DefaultChunkSize);
            }

            return CachedItems[resourceId] = ImageSourceHelper.GetImageSource(resourceId, folderName);
        }

        public static void Flush()
        {
            CachedItems.Clear();            
        }

        private static void FlushChunkFromBeginning(int chunkSize)
        {
            // Removes whatever keys the dictionary enumerates first. The keys are copied to a list
            // because removing while enumerating Keys would throw. Take stops early when fewer
            // keys exist.
            var keysToRemove = CachedItems.Keys.Take(chunkSize).ToList();

            foreach (var key in keysToRemove)
            {
                CachedItems.Remove(key);
            }
        }
    }
}

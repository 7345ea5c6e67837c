/*
 * Renders a CachedImage by loading an Android drawable named by the element's ImageResourseId and
 * putting the decoded bitmap into the native image view. Loading goes through a lazily created
 * static BitmapLoader, which looks the name up among the app's drawable resources, decodes it and
 * keeps the result in a static BitmapCache shared by all renderers. The cache evicts in insertion
 * order: after each new bitmap is stored, the oldest entry is disposed once the count reaches ten.
 * The image is set when a new element is attached and again whenever ImageResourseId changes.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Common.UI.CustomControls;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using Image = Xamarin.Forms.Image;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Common.UI.CustomControls.CachedImage), typeof(Common.UI.Droid.CustomControlRenderers.CachedImageRenderer))]

namespace Common.UI.Droid.CustomControlRenderers
{
    public class CachedImageRenderer : ImageRenderer
    {
        public CachedImageRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Null when the element is not a CachedImage.
        /// </summary>
        private CachedImage FastImage => Element as CachedImage;

        protected override void OnElementChanged(ElementChangedEventArgs<Image> eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            if (eventArgs.OldElement != null)
            {
                // Bindings on the outgoing element are removed before the base switches elements,
                // so the detached image stops following its sources.
                eventArgs.OldElement.RemoveBinding(Image.SourceProperty);
                eventArgs.OldElement.RemoveBinding(CachedImage.ImageResourseIdProperty);
            }

            base.OnElementChanged(eventArgs);

            if (eventArgs.NewElement != null)
            {
                // Runs after the base has attached the new element, so the first image is loaded
                // without waiting for a property change.
                SetImage(FastImage.ImageResourseId);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            base.OnElementPropertyChanged(sender, eventArgs);
            if (eventArgs.PropertyName == CachedImage.ImageResourseIdProperty.PropertyName)
            {
                SetImage(FastImage.ImageResourseId);
            }
        }

        private void SetImage(string imageResourseId)
        {
            var image = BitmapLoader.Instanse.GetBitmapFromResoursesByImageName(imageResourseId, Context);
            // A null bitmap, from an empty id, an unknown name or a resource that does not decode,
            // clears the view's image.
            Control?.SetImageBitmap(image);
        }

        private sealed class BitmapLoader
        {
            private static BitmapLoader _imageLoader;

            private readonly BitmapCache _cache;

            /// <summary>
            /// Created on first use and then kept for the lifetime of the process, so every
            /// renderer shares one loader and one cache.
            /// </summary>
            public static BitmapLoader Instanse => _imageLoader ?? (_imageLoader = new BitmapLoader());

            private BitmapLoader()
            {
                _cache = BitmapCache.Instance;
            }

            /// <summary>
            /// Returns null for an empty id or for a resource that does not decode. Only bitmaps
            /// that decode successfully are cached, so a failing name is looked up again on every
            /// call.
            /// </summary>
            public Bitmap GetBitmapFromResoursesByImageName(string imageResourseId, Context context)
            {
                if (context == null)
                {
                    throw new ArgumentNullException(nameof(context));
                }

                if (string.IsNullOrEmpty(imageResourseId))
                {
                    return null;
                }

                if (_cache.BitmapIsCached(imageResourseId))
                {
                    return _cache.GetBitmap(imageResourseId);
                }

                // Looks the name up as a drawable in the app's own package; an unknown name yields
                // 0, GetIdentifier's not-found value.
                var resourceId = context.Resources.GetIdentifier(imageResourseId, "drawable", context.PackageName);
                var bitmap = BitmapFactory.DecodeResource(context.Resources, resourceId);
                if (bitmap == null)
                {
                    return null;
                }

                _cache.CacheBitmap(imageResourseId, bitmap);
                // With a limit of 10, storing the tenth bitmap brings the count to 10, so the
                // oldest is disposed and nine remain; each call removes at most one entry.
                _cache.PopCache(10);

                return bitmap;
            }

            private sealed class BitmapCache : IImageCache
            {
                private static BitmapCache _instance;

                private readonly IDictionary<string, Bitmap> _cachedBitmapsByStringId;
                /// <summary>
                /// Keys in insertion order, with index 0 as the next to evict; it is kept in step
                /// with the dictionary by CacheBitmap, PopCache and Flush.
                /// </summary>
                private readonly IList<string> _cachedIds;

                public static BitmapCache Instance => _instance ?? (_instance = new BitmapCache());

                private BitmapCache()
                {
                    _cachedBitmapsByStringId = new ConcurrentDictionary<string, Bitmap>();
                    _cachedIds = new List<string>();
                }

                /// <summary>
                /// Evicts only the oldest key, and only when the count has reached maxCount and
                /// that key is still in the dictionary; a zero limit or an empty key list does
                /// nothing. Reads do not reorder keys, so eviction goes by age, not by use.
                /// </summary>
                public void PopCache(int maxCount)
                {
                    if (maxCount == 0 || _cachedIds.Count == 0)
                    {
                        return;
                    }

                    if (_cachedBitmapsByStringId.Count >= maxCount && _cachedBitmapsByStringId.ContainsKey(_cachedIds[0]))
                    {
                        // The evicted bitmap is disposed, not just dropped from the map.
                        _cachedBitmapsByStringId[_cachedIds[0]].Dispose();
                        _cachedBitmapsByStringId.Remove(_cachedIds[0]);
                        _cachedIds.RemoveAt(0);
                    }
                }

                public Bitmap GetBitmap(string key)
                {
                    if (!_cachedBitmapsByStringId.ContainsKey(key))
                    {
                        return null;
                    }

                    return _cachedBitmapsByStringId[key];
                }

                public void CacheBitmap(string key, Bitmap bitmap)
                {
                    // A key already present keeps its first bitmap; the new one is neither stored
                    // nor disposed.
                    if (!_cachedBitmapsByStringId.ContainsKey(key) && !_cachedIds.Contains(key))
                    {
                        _cachedBitmapsByStringId.Add(key, bitmap);
                        _cachedIds.Add(key);
                    }
                }

                public bool BitmapIsCached(string key)
                {
                    return _cachedBitmapsByStringId.ContainsKey(key);
                }

                /// <summary>
                /// Disposes every cached bitmap and empties both collections, returning the cache
                /// to its state after construction.
                /// </summary>
                public void Flush()
                {
                    foreach (var bitmap in _cachedBitmapsByStringId.Values)
                    {
                        bitmap.Dispose();
                    }

                    _cachedIds.Clear();
                    _cachedBitmapsByStringId.Clear();
                }
            }
        }
    }
}

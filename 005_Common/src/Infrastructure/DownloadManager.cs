/*
 * Keeps one CacheDownloadItem per long key in a static dictionary and coordinates download runs
 * across them. Registering or terminating first calls FreezeDownloads, which stops the first
 * running cache and blocks on DownloadStopped until that event is signalled. Both events start
 * signalled, so the first wait on each returns at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Enums;
using Common.Infrastructure.Cache;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure
{
    public static class DownloadManager
    {
        private static readonly IDictionary<long, CacheDownloadItem> Caches = new Dictionary<long, CacheDownloadItem>();

        public static AutoResetEvent DownloadStopped { get; set; } = new AutoResetEvent(true);
        public static AutoResetEvent NotificationCancelled { get; set; } = new AutoResetEvent(true);

        public static void RegisterDownload(long key, IDownloadItem download)
        {
            if (download == null)
            {
                throw new ArgumentNullException(nameof(download));
            }
            // Any running cache is stopped before the item set changes.
            FreezeDownloads();

            // A key's cache is created on its first registration, and items are keyed inside it by
            // InnerCacheID.
            if (!Caches.ContainsKey(key))
            {
                Caches[key] = new CacheDownloadItem(key);
            }

            Caches[key].RegisterDownload(download.InnerCacheID, download);
        }

        public static void SetNotificationEnabled(long key, bool isEnabled)
        {
            if (Caches.ContainsKey(key))
            {
                Caches[key].NotificationsEnabled = isEnabled;

                if (Caches[key].IsDownloading)
                {
                    // When that cache is downloading, this blocks until NotificationCancelled is
                    // signalled.
                    NotificationCancelled.WaitOne();
                }
            }
        }

        public static void StartDownloadsAsync(long key, Action callback = null, Action<long> itemCallback = null)
        {
            // An unknown key does nothing.
            if (Caches.ContainsKey(key))
            {
                // Completed and terminated items are dropped so they are not started again.
                Caches[key].UnregisterDownloadsByStates(new[] { DownloadItemState.Completed, DownloadItemState.Terminated });
                Caches[key].StartDownloadsAsync(callback, itemCallback);
            }
        }

        public static void TerminateDownloads(long key)
        {
            FreezeDownloads();

            if (Caches.ContainsKey(key))
            {
                Caches[key].ClearCache();
                Caches.Remove(key);
            }
        }

        public static void FlushCaches()
        {
            // All is used here only to visit every cache, because the lambda always returns true.
            Caches.Values.All(cache =>
            {
                cache.ClearCache();
                return true;
            });
            Caches.Clear();
        }

        public static void FreezeDownloads()
        {
            var isDownloadingCache = Caches.Values.FirstOrDefault(cache => cache.IsDownloading);

            if (isDownloadingCache != null)
            {
                isDownloadingCache.IsDownloading = false;
                DownloadStopped.WaitOne();
            }
        }
    }
}

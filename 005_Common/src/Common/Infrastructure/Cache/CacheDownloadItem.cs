/*
 * Holds one cache's download items by key and runs them in order on a background task. Each item's
 * State decides what happens to it. Configured items are downloaded. Merged items are marked
 * completed without downloading. Items still Configured when a run stops become Terminated. While
 * notifications are disabled, signals through DownloadManager.NotificationCancelled replace the
 * per-item notifications.
 */
namespace Common.Infrastructure.Cache
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Common.Enums;
	using Common.Infrastructure.Interfaces;

	public class CacheDownloadItem
	{
		#region Variables
		private readonly IDictionary<long, IDownloadItem> _downloadItems = new Dictionary<long, IDownloadItem>();
		private long _cacheID;
		private bool _notificationsEnabled = false;
		#endregion

		public CacheDownloadItem(long id)
		{
			this._cacheID = id;
		}

		#region Properties
		public bool IsDownloading { get; set; }

		/// <summary>
		/// Turning notifications on resets the shared cancel signal; while they are off, each
		/// finished item sets it instead of notifying.
		/// </summary>
		public bool NotificationsEnabled
		{
			get { return _notificationsEnabled; }
			set
			{
				this._notificationsEnabled = value;
				if (this._notificationsEnabled)
				{
					DownloadManager.NotificationCancelled.Reset();
				}
			}
		}
		#endregion

		public void RegisterDownload(long key, IDownloadItem download)
		{
			if (download == null)
			{
				throw new ArgumentNullException(nameof(download));
			}

			// A new key always starts as Configured. A replaced entry is Merged if the old one had
			// completed, and Configured if it had been terminated. In any other case it keeps the
			// state it arrived with.
			if (!this._downloadItems.ContainsKey(key))
			{
				download.State = DownloadItemState.Configured;
				this._downloadItems[key] = download;
			}
			else
			{
				if (this._downloadItems[key].State == DownloadItemState.Completed)
				{
					download.State = DownloadItemState.Merged;
				}

				if (this._downloadItems[key].State == DownloadItemState.Terminated)
				{
					download.State = DownloadItemState.Configured;
				}

				this._downloadItems[key] = download;
			}
		}

		public void UnregisterDownloadsByStates(IEnumerable<DownloadItemState> states)
		{
			foreach (var key in this._downloadItems.Values
				.Where(dwnld => states.Contains(dwnld.State)).ToList())
			{
				// Removal uses each item's InnerCacheID as the key, so it only removes entries
				// registered under that same id.
				this._downloadItems.Remove(key.InnerCacheID);
			}
		}

		public void StartDownloadsAsync(Action callback, Action<long> itemCallback = null)
		{
			// Setting IsDownloading to false from outside stops the loop before the next item; the
			// item already downloading is not interrupted.
			this.IsDownloading = true;

			DownloadManager.DownloadStopped.Reset();
			// Merged items are completed synchronously, before the background work starts.
			this.CompleteMergedItems();
			Task.Run(async () =>
			{
			   foreach (var item in this._downloadItems.Values.Where(e => e.State == DownloadItemState.Configured))
			   {
					if (this.IsDownloading)
					{
						await item.Download().ConfigureAwait(false);
						item.State = DownloadItemState.Completed;
						if (this.NotificationsEnabled)
						{
							item.NotifyAboutCompletion();
							itemCallback?.Invoke(item.InnerCacheID);
						}
						else
						{
							DownloadManager.NotificationCancelled.Set();
						}
				   }
				   else
				   {
						break;
				   }
			   }

			   // Items the loop did not reach become Terminated, so registering them again makes
			   // them Configured.
			   this.TerminateConfiguredItems();
			   if (callback != null && this.NotificationsEnabled)
			   {
				   callback();
			   }

			   this.IsDownloading = false;
			   // Both signals are set last, so anyone waiting on them sees IsDownloading already
			   // false.
			   DownloadManager.DownloadStopped.Set();
			   DownloadManager.NotificationCancelled.Set();
			});
		}

		public void ClearCache()
		{
			this._downloadItems.Clear();
		}

		private void CompleteMergedItems()
		{
			foreach (var item in this._downloadItems.Values.Where(item => item.State == DownloadItemState.Merged))
			{
				item.State = DownloadItemState.Completed;
				if (this.NotificationsEnabled)
				{
					item.NotifyAboutCompletion();
				}
				else
				{
					DownloadManager.NotificationCancelled.Set();
				}
			}
		}

		private void TerminateConfiguredItems()
		{
			foreach (var item in this._downloadItems.Values.Where(item => item.State == DownloadItemState.Configured))
			{
				item.State = DownloadItemState.Terminated;
			}
		}
	}
}

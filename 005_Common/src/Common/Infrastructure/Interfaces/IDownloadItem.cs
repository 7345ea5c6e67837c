/*
 * Downloadable item: a settable state, a cache id, an async Download and a completion notice.
 */
using System.Threading.Tasks;
using Common.Enums;

namespace Common.Infrastructure.Interfaces
{
    public interface IDownloadItem
    {
        DownloadItemState State { get; set; }

        long InnerCacheID { get; }

        Task Download();

        void NotifyAboutCompletion();
    }
}

/*
 * Sync contract: data sync with an optional server reachability check, a query for pending
 * changes, and network status checking.
 */
using System.Threading.Tasks;
using Common.Enums;

namespace Common.Infrastructure.Interfaces
{
    public interface ISyncManager
    {
        NetworkStatus NetworkStatus { get; }

        Task<bool> SyncDataAsync(bool shouldCheckServerReachability);

        bool HasChanges();

        void RunNetworkStatusChecking();

        Task<bool> RunSyncDataAsync(bool shouldCheckServerReachability);
    }
}

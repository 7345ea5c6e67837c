/*
 * Implements ISyncManager as a no-op: both sync methods complete with false, HasChanges reports
 * false, network checking does nothing, and NetworkStatus is never assigned, so it keeps its
 * default value.
 */
using System.Threading.Tasks;
using Common.Enums;
using Common.Infrastructure.Interfaces;

namespace Common.Managers
{
    class DefaultSyncManager : ISyncManager
    {
        public NetworkStatus NetworkStatus { get; }

        public async Task<bool> SyncDataAsync(bool shouldCheckServerReachability)
        {
            return await Task.FromResult(false).ConfigureAwait(false);
        }

        public bool HasChanges() => false;

        public void RunNetworkStatusChecking()
        {
        }

        public async Task<bool> RunSyncDataAsync(bool shouldCheckServerReachability)
        {
            return await Task.FromResult(false).ConfigureAwait(false);
        }
    }
}

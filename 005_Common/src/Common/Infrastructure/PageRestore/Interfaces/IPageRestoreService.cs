/*
 * Saves page state into an IPagesStateStorage, and restores from it either the top page or the
 * whole navigation stack, given restore info.
 */
using System.Collections.Generic;

namespace Common.Infrastructure.PageRestore.Interfaces
{
    public interface IPageRestoreService
    {
        void SavePagesState(IPagesStateStorage stateStorage);

        void RestoreTopPage(IPagesStateStorage stateStorage, IEnumerable<PageRestoreInfo> pagesRestoreInfo = null);

        void RestoreNavigationStack(IPagesStateStorage stateStorage, IEnumerable<PageRestoreInfo> pagesInfo);
    }
}

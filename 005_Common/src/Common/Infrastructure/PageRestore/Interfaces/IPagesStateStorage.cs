/*
 * Stores page view models, lists the stored pages' restore info, and applies one entry's state to
 * a page.
 */
using System.Collections.Generic;
using Common.ViewModels;
using Xamarin.Forms;

namespace Common.Infrastructure.PageRestore.Interfaces
{
    public interface IPagesStateStorage
    {
        IEnumerable<PageRestoreInfo> GetStoredPagesInfo();

        void RestorePageState(Page page, PageRestoreInfo restoreInfo);

        void StorePages(IEnumerable<BasePageViewModel> pageViewModels);
    }
}

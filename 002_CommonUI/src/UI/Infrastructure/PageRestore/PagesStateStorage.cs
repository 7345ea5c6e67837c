/*
 * Saves and reloads the view-model state of a list of pages through the settings service.
 * StorePages takes each view model's type and its state from the state manager and writes them as
 * one JSON setting. GetStoredPagesInfo reads that list back and has the state manager parse each
 * state for its recorded type. RestorePageState then applies one entry's state to a page whose
 * binding context is a view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Enums;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.PageRestore;
using Common.Infrastructure.PageRestore.Interfaces;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Common.UI.ViewModels.Master;
using Common.ViewModels;
using Xamarin.Forms;

namespace Common.UI.Infrastructure.PageRestore
{
    public class PagesStateStorage : IPagesStateStorage
    {
        protected IPageStateManager StateManager { get; private set; }

        protected ISettingsService SettingsService { get; private set; }

        public PagesStateStorage(IPageStateManager stateManager, ISettingsService settingsService)
        {
            StateManager = stateManager;
            SettingsService = settingsService;
        }

        public IEnumerable<PageRestoreInfo> GetStoredPagesInfo()
        {
            // Select is deferred, so ParseJsonState runs only when the caller enumerates the
            // result, and runs again on each enumeration.
            var storedInfo = SettingsService.GetJsonSetting<IList<PageRestoreInfo>>(SettingType.PagesRestoreInfo)?
                .Select(info =>
                {
                    info.State = StateManager.ParseJsonState(info.State, info.ViewModelType);
                    return info;
                });

            // When no setting is stored, the ?. chain yields null, and callers get an empty
            // sequence instead.
            return storedInfo ?? Array.Empty<PageRestoreInfo>();
        }

        public void RestorePageState(Page page, PageRestoreInfo restoreInfo)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }

            if (restoreInfo == null)
            {
                throw new ArgumentNullException(nameof(restoreInfo));
            }

            // Pages bound to anything other than a BaseViewModel are left unchanged, and no error
            // is raised.
            if (page.BindingContext is BaseViewModel vm)
            {
                StateManager.SetState(vm, restoreInfo.State);
            }
        }

        public void StorePages(IEnumerable<BasePageViewModel> pageViewModels)
        {
            if (pageViewModels == null)
            {
                throw new ArgumentNullException(nameof(pageViewModels));
            }

            var pages = new List<PageRestoreInfo>();

            foreach (var pageViewModel in pageViewModels)
            {
                var viewModel = pageViewModel;

                // For a flyout, its detail view model is stored instead, so ViewModelType records
                // the detail's type, not the flyout's.
                if (pageViewModel is FlyoutPageViewModel flyoutViewModel)
                {
                    viewModel = flyoutViewModel.DetailViewModel;
                }

                pages.Add(new PageRestoreInfo
                {
                    ViewModelType = viewModel.GetType(),
                    State = StateManager.GetState(viewModel)
                });
            }

            // The whole list replaces the previous setting; an empty input stores an empty list.
            SettingsService.SetJsonSetting(SettingType.PagesRestoreInfo, pages);
        }
    }
}

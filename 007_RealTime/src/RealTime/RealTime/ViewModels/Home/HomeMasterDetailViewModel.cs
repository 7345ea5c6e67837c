/*
 * Coordinates the home flyout. Whenever a detail view model is assigned, it gives that model
 * shared apply, discard and date-selection commands, records a screen view for the model's mode,
 * and copies the assignment into the master view model. The commands then act on whichever detail
 * is current: they leave edit mode and re-enable the master, or they change the metrics date and
 * force a reload.
 */
using System;
using System.Windows.Input;
using Common.Attributes;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.Managers.Interfaces;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Common.UI.ViewModels.Master;
using RealTime.ViewModels.Home.Master;

namespace RealTime.ViewModels.Home
{
    [Flyout]
    public class HomeMasterDetailViewModel : FlyoutPageViewModel
    {
        #region fields    
        
        private ICommand _discardChangesCommand;
        private ICommand _applyChangesCommand;
        private ICommand _onDateSelectedCommand;

        #endregion

        public HomeMasterDetailViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IPageStateManager pageStateManager,
            IFeaturesConfigurationManager featuresConfigurationManager)
            : base(navigationService, dialogService, pageStateManager, featuresConfigurationManager)
        {
        }

        public override DetailPageViewModel DetailViewModel
        {
            get => base.DetailViewModel;
            set
            {
                // Commands are attached before the base assignment, so the model already holds
                // them when it becomes the current detail. Edit mode takes precedence over
                // consolidation mode when the screen name is chosen.
                if (value is BaseHomeViewModel homeDetailModel)
                {
                    homeDetailModel.DiscardChangesCommand = DiscardChangesCommand;
                    homeDetailModel.ApplyChangesCommand = ApplyChangesCommand;
                    homeDetailModel.OnDateSelectedCommand = OnDateSelectedCommand;
                    if (homeDetailModel.EditModeEnabled)
                    {
                        AnalyticsService.TrackScreen("EditDashboard");
                    }
                    else if(homeDetailModel.IsConsolidationMode)
                    {
                        AnalyticsService.TrackScreen("Consolidated");
                    }
                    else
                    {
                        AnalyticsService.TrackScreen("Metrics");
                    }
                }
                // The master view model is then cast to HomeMasterViewModel. It must already be
                // set and of that type, because any other type throws InvalidCastException.
                base.DetailViewModel = value;

                ((HomeMasterViewModel) MasterViewModel).DetailViewModel = value;
            }
        }

        public override MasterPageViewModel MasterViewModel
        {
            get => base.MasterViewModel;
            set => base.MasterViewModel = value;
        }

        /// <summary>
        /// Built on first use and cached, so every detail model receives the same instance. In this
        /// class the apply command below performs the same steps.
        /// </summary>
        protected virtual ICommand DiscardChangesCommand =>
            _discardChangesCommand ?? (_discardChangesCommand = new ThreadSafeCommand(() =>
            {
                if (DetailViewModel is BaseHomeViewModel homeDetailModel)
                {
                    homeDetailModel.EditModeEnabled = false;
                }
                SetMasterEnableAction(true);
            }));

        protected virtual ICommand ApplyChangesCommand =>
            _applyChangesCommand ?? (_applyChangesCommand = new ThreadSafeCommand(() =>
            {
                if (DetailViewModel is BaseHomeViewModel homeDetailModel)
                {
                    homeDetailModel.EditModeEnabled = false;
                }
                SetMasterEnableAction(true);
            }));

        protected virtual ICommand OnDateSelectedCommand =>
            _onDateSelectedCommand ?? (_onDateSelectedCommand = new ThreadSafeCommand(date =>
            {
                if (date != null)
                {
                    // The parameter is unboxed to DateTime and the current detail is cast to
                    // BaseHomeViewModel, so both must hold. One chained assignment stores the date
                    // in settings and on the detail.
                    AppSettings.Instance.DateForMetrics = ((BaseHomeViewModel)DetailViewModel).SelectedDate = (DateTime)date;
                    // The next load is marked as a first load before the detail's refresh command
                    // runs, if it has one.
                    DetailViewModel.IsFirstLoad = true;
                    DetailViewModel.RefreshCommand?.Execute(null);
                }
            }));

        protected override void PopulateData()
        {
        }
    }
}

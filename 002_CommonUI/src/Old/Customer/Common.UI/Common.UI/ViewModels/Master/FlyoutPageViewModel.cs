/*
 * Coordinates a flyout layout made of a master (menu) view model and a detail view model. Each
 * one's setter hands this object's lazily created, cached commands to the new child, so both sides
 * drive the shared IsPresented and gesture state. MasterViewModel must be assigned before
 * DetailViewModel. Saving state goes through the page state manager, using the current detail.
 */
using Xamarin.Forms;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.UI.Infrastructure.PageRestore.Interfaces;
using Common.UI.Infrastructure.PageRestore;
using System.Windows.Input;
using System;
using System.Threading.Tasks;
using Common.Managers.Interfaces;
using Common.ViewModels;

namespace Common.UI.ViewModels.Master
{
	public class FlyoutPageViewModel : BasePageViewModel, IRestorable<BasePageState>, IDetailPageHolder
	{
		private MasterPageViewModel _masterViewModel;
		private DetailPageViewModel _detailViewModel;
		private bool _isPresented;
		private bool _isGestureEnabled;
		private ICommand _showMasterCommand;
		private ICommand _closeMasterCommand;
		private ICommand _selectLocationCommand;
		private ICommand _logOutCommand;

		protected IPageStateManager PageStateManager { get; private set; }
		protected IFeaturesConfigurationManager FeaturesConfigurationManager { get; }

		public FlyoutPageViewModel(INavigationService navigationService, 
			IDialogService dialogService,
			IPageStateManager pageStateManager,
			IFeaturesConfigurationManager featuresConfigurationManager) 
			: base(navigationService, dialogService)
		{
			IsGestureEnabled = true;
			IsPresented = false;
			this.PageStateManager = pageStateManager;
			this.FeaturesConfigurationManager = featuresConfigurationManager;
		}

		public virtual MasterPageViewModel MasterViewModel
		{ 
			get => _masterViewModel;
			set
			{
				SetProperty(ref _masterViewModel, value);

				// Gives the new master this flyout's location, logout and close commands, so its
				// menu acts on this object.
				_masterViewModel.SelectLocationCommand = SelectLocationCommand;
				_masterViewModel.LogOutCommand = LogOutCommand;
				_masterViewModel.CloseMasterCommand = CloseMasterCommand;
			}
		}

		public virtual DetailPageViewModel DetailViewModel
		{
			get => _detailViewModel;
			set
			{
				SetProperty(ref _detailViewModel, value);

				// MasterViewModel must already be set, because the detail is passed on to it here.
				MasterViewModel.DetailViewModel = value;
				// Lets the detail page switch the swipe gesture on or off and open the flyout
				// through this object.
				_detailViewModel.SetMasterEnableAction = SetMasterEnableAction;
				_detailViewModel.ShowMasterCommand = ShowMasterCommand;
			}
		}

		public bool IsPresented
		{ 
			get => _isPresented;
			set
			{
				SetProperty(ref _isPresented, value);
				// IsGestureEnabled is derived partly from IsPresented, so its bindings are
				// refreshed on every change.
				OnPropertyChanged(nameof(IsGestureEnabled));
			}
		}

		public bool IsGestureEnabled
		{
			// The value stays true while the flyout is open: after SetMasterEnableAction(false),
			// it reads false only once IsPresented is false.
			get => _isGestureEnabled || IsPresented;
			set
			{
				if (_isGestureEnabled != value)
				{
					_isGestureEnabled = value;
					OnPropertyChanged(nameof(IsGestureEnabled));
				}
			}
			
		}

		protected ICommand ShowMasterCommand => _showMasterCommand ?? (_showMasterCommand = new ThreadSafeCommand(ShowMasterCommandHandler, 300, true));

		protected ICommand CloseMasterCommand => _closeMasterCommand ?? (_closeMasterCommand = new ThreadSafeCommand(CloseMasterCommandHandler, 300, false));

		protected ICommand SelectLocationCommand => _selectLocationCommand ?? (_selectLocationCommand = new ThreadSafeCommand(this.SelectLocation, 300, true));

		protected ICommand LogOutCommand => _logOutCommand ?? (_logOutCommand = new ThreadSafeCommand(LogOutCommandHandler, 300, true));

		public virtual void SetMasterEnableAction(bool isEnabled)
		{
			IsGestureEnabled = isEnabled;
		}

		public BasePageState SaveState()
		{
			// Yields null when the manager's state is not a BasePageState.
			return this.PageStateManager.GetState(DetailViewModel) as BasePageState;
		}

		public void RestoreState(BasePageState state)
		{
		}

		#region Handlers

		protected virtual void ShowMasterCommandHandler()
		{		
			IsPresented = true;
		}

		protected virtual void CloseMasterCommandHandler()
		{
			IsPresented = false;
		}

		protected virtual void LogOutCommandHandler()
		{
			// The flyout is closed first. Logout and clearing feature subscribers then run on a
			// thread-pool task after a 250 ms delay, off the calling thread.
			this.IsPresented = false;

			Task.Run(async () => {
				await Task.Delay(250).ConfigureAwait(false);
				LogOut();
				FeaturesConfigurationManager.ClearAllSubscribers();
			});
		}

		#endregion

	}
}

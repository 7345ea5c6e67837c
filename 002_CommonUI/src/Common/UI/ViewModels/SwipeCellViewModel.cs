/*
 * Cell view model for swipeable rows. It holds one left action and a list of right actions, both
 * bindable through SetProperty. TapCommand is created once and wraps the virtual TapCommandHandler
 * in a ThreadSafeCommand. TapCommandHandler and UpdateAvailableActions are empty hooks that
 * subclasses fill.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.ViewModels;

namespace Common.UI.ViewModels
{
    public class SwipeCellViewModel : BaseCellViewModel
    {
        ContextActionViewModel _leftAction;
        /// <summary>
        /// Starts as an empty list, not null, so bindings can enumerate it before any actions are
        /// set.
        /// </summary>
        IList<ContextActionViewModel> _rightActions = new List<ContextActionViewModel>();
        ICommand _tapCommand;

        public SwipeCellViewModel(IDialogService dialogService, INavigationService navigationService)
            : base(dialogService, navigationService)
        {
        }

        public ContextActionViewModel LeftAction
        {
            get => _leftAction;
            set => SetProperty(ref _leftAction, value);
        }

        public IList<ContextActionViewModel> RightActions
        {
            get => _rightActions;
            set => SetProperty(ref _rightActions, value);
        }

        public ICommand TapCommand => _tapCommand ?? (_tapCommand = new ThreadSafeCommand(TapCommandHandler, 300));

        protected virtual void TapCommandHandler()
        {
        }

        protected virtual void UpdateAvailableActions()
        {
        }
    }
}

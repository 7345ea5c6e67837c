using System;
using System.Windows.Input;
using Common.Infrastructure.Interfaces;
using Common.ViewModels;

namespace Common.UI.ViewModels.Master
{
    /// <summary>
    ///  A view model shown as the detail of the flyout: the flyout hands it the command that opens the side menu.
    /// </summary>
    public abstract class DetailPageViewModel : BasePageViewModel
    {
        private ICommand _showMasterCommand;

        protected DetailPageViewModel(INavigationService navigationService, IDialogService dialogService)
            : base(navigationService, dialogService)
        {
        }

        public Action<bool> SetMasterEnableAction { get; set; }

        public ICommand ShowMasterCommand
        {
            get => _showMasterCommand;
            set => SetProperty(ref _showMasterCommand, value);
        }
    }
}

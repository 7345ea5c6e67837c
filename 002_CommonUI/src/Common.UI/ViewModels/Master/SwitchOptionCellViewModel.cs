using Common.Infrastructure.Interfaces;

namespace Common.UI.ViewModels.Master
{
    /// <summary>
    ///  A side-menu option with a switch: turning it runs the option's command with the new state.
    /// </summary>
    public class SwitchOptionCellViewModel : MasterOptionCellViewModel
    {
        private bool _isEnabled;

        public SwitchOptionCellViewModel(IDialogService dialogService, INavigationService navigationService)
            : base(dialogService, navigationService)
        {
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (SetProperty(ref _isEnabled, value))
                {
                    Command?.Execute((bool?)value);
                }
            }
        }
    }
}

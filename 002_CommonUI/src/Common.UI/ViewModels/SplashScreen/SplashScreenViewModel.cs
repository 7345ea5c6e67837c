using Common.Infrastructure.Interfaces;
using Common.ViewModels;

namespace Common.UI.ViewModels.SplashScreen
{
    /// <summary>
    ///  The splash screen shown while the app logs in again with a session another app handed over.
    /// </summary>
    public class SplashScreenViewModel : BasePageViewModel
    {
        public SplashScreenViewModel(INavigationService navigationService, IDialogService dialogService)
            : base(navigationService, dialogService)
        {
        }
    }
}

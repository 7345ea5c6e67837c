/*
 * Shows and hides toast messages on the navigation given at initialising, with an optional style
 * and a disappearing delay that defaults to 3000.
 */
using Common.Resources;
using Xamarin.Forms;

namespace Common.Infrastructure.Interfaces
{
    public interface IToastsService
    {
        void Initialize(INavigation navigation);

        void ShowToast(string message, AppResources.ToastViewStyle toastLabelStyle = null, int dissappearingDelay = 3000);

        void HideToast(Page currentPage = null);
    }
}

/*
 * Ties notification subscriptions for the page's view model to visibility: it subscribes before
 * the base appearing logic and unsubscribes before the base disappearing logic, so only visible
 * pages receive notifications.
 */
using Common.Infrastructure.Extensions;
using Common.ViewModels;

namespace Common.UI.Pages
{
    public class BaseNotifiedPage<T> : BasePage<T> where T : BasePageViewModel
    {
        public BaseNotifiedPage(bool hasNavigationBar = true, bool hasFooterBar = false,
            bool hasProgressBar = true, bool hasLightBackground = false)
            : base(hasNavigationBar, hasFooterBar, hasProgressBar, hasLightBackground)
        {
        }

        protected override void OnAppearing()
        {
            this.SubscribeToNotifications(ViewModel);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            this.UnsubscribeFromNotifications();
            base.OnDisappearing();
        }
    }
}

/*
 * Initializes the platform notification service, resolved from DependencyService, at most once per
 * instance.
 */
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces.PushNotifications;
using Common.Infrastructure.Services.Interfaces;
using Xamarin.Forms;

namespace Common.Infrastructure.PushNotifications
{
    public class NotificationServiceInitializer : INotificationServiceInitializer
    {
        private bool _isInitialized;

        public NotificationServiceInitializer(ILoginService loginService)
        {
            LoginService = loginService;
        }

        protected ILoginService LoginService { get; }

        public void Initialize()
        {
            // The flag is set only after Initialize returns, so if that call throws, a later call
            // tries again.
            if (!_isInitialized)
            {
                DependencyService.Get<INotificationService>().Initialize();
                _isInitialized = true;
            }
        }
    }
}

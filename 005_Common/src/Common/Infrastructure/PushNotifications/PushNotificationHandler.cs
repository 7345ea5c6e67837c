/*
 * Turns pending push notification data into a rebuilt navigation stack. Initialize lets a
 * registrations object map notification type strings to BaseHandlingInfo subclasses and requires a
 * default one. HandleAsync reads the data from BaseAppSettings and picks the handling info by the
 * TYPE entry. It then builds page state from the whole data dictionary and restores the view-model
 * chain, falling back to the default chain on any failure. Afterwards the data is cleared but
 * remembered, and a session-expired message puts it back.
 */
using Common.Enums;
using Common.Infrastructure.PageRestore;
using Common.Infrastructure.PageRestore.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.DataServices.Interfaces;
using Common.Infrastructure.Interfaces.PushNotifications;
using Common.Infrastructure.AppState;
using Common.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Common.Infrastructure.PushNotifications
{
    public class PushNotificationHandler : IPushNotificationHandler, IHandlingInfoRegistrar
    {
        private const string NotificationTypeKey = "TYPE";
        private readonly IPageRestoreService _pageRestoreService;
        private readonly IPagesStateStorage _pagesStateStorage;
        private readonly INavigationService _navigationService;
        private readonly IMessagingService _messagingService;
        /// <summary>
        /// Maps a notification type string to a handling info type; the default dictionary comparer
        /// matches keys case-sensitively.
        /// </summary>
        private readonly Dictionary<string, Type> _handlingInfoTypes = new Dictionary<string, Type>();
        private Type _defaultHandlingInfoType;
        private bool _isInitialized;
        /// <summary>
        /// Data from the last handled notification, put back into settings when a session-expired
        /// message arrives.
        /// </summary>
        private Dictionary<string, string> _previousNotificationData;

        public PushNotificationHandler(IPageRestoreService pageRestoreService, IPagesStateStorage pagesStateStorage, INavigationService navigationService, IMessagingService messagingService)
        {
            _pageRestoreService = pageRestoreService;
            _pagesStateStorage = pagesStateStorage;
            _navigationService = navigationService;
            _messagingService = messagingService;
        }

        public void Initialize(IHandlingInfoRegistrations handlingInfoRegistrations)
        {
            if (handlingInfoRegistrations == null)
            {
                throw new ArgumentNullException(nameof(handlingInfoRegistrations));
            }

            handlingInfoRegistrations.Register(this);

            if (_defaultHandlingInfoType == null)
            {
                throw new InvalidOperationException(
                    "Provide a "
                    + nameof(BaseHandlingInfo)
                    + " instance for default cases. Call RegisterDefaultHandlingInfo in your implementation of "
                    + nameof(IHandlingInfoRegistrations));
            }

            // Runs for each session-expired message and reinstates the last handled data, which
            // stays null until HandleAsync has completed once.
            _messagingService.Subscribe<NotificationArguments<object>>(this, MessagingCenterKey.SessionExpiredErrorMessageKey.ToString(), args =>
            {
                BaseAppSettings.Instance.NotificationData = _previousNotificationData;
            });

            _isInitialized = true;
        }

        public async Task HandleAsync()
        {
            var notificationData = BaseAppSettings.Instance.NotificationData;

            // Nothing happens without notification data or a logged-in user; in that case the data
            // stays in settings for a later call.
            if (notificationData != null && BaseAppSettings.Instance.IsCurrentUserLoggedIn)
            {
                if (!_isInitialized)
                {
                    Device.BeginInvokeOnMainThread(() => { throw new InvalidOperationException("Not initialized. Call Initialize first."); });
                }

                _navigationService.RemoveAll(true);

                try
                {
                    // A missing TYPE key throws KeyNotFoundException, which the catch below turns
                    // into the default chain.
                    var notificationType = notificationData[NotificationTypeKey];
                    if (_handlingInfoTypes.ContainsKey(notificationType))
                    {
                        var notificationHandlingData = (BaseHandlingInfo)Activator.CreateInstance(_handlingInfoTypes[notificationType]);
                        var pageState = notificationHandlingData.BuildPageState(notificationData);
                        ExecuteRestoration(pageState, notificationHandlingData.ViewModels);
                    }
                    else
                    {
                        RestoreDefaultStack();
                    }
                }
                catch (Exception)
                {
                    // Failures inside the default restoration are not caught here, and they leave
                    // the notification data in settings.
                    RestoreDefaultStack();
                }

                // Pops one page without animation after every handled notification; the stack
                // builder, by contrast, checks the stack count first.
                await _navigationService.PopAsync(false).ConfigureAwait(false);
                _previousNotificationData = BaseAppSettings.Instance.NotificationData;
                BaseAppSettings.Instance.NotificationData = null;
            }
        }

        public void RegisterHandlingInfoForType<T>(string notificationType) where T : BaseHandlingInfo
        {
            // Dictionary.Add throws on a duplicate or null notification type.
            _handlingInfoTypes.Add(notificationType, typeof(T));
        }

        public void RegisterDefaultHandlingInfo<T>() where T : BaseHandlingInfo
        {
            _defaultHandlingInfoType = typeof(T);
        }

        private void RestoreDefaultStack()
        {
            var defaultStackHandlingInfo = (BaseHandlingInfo)Activator.CreateInstance(_defaultHandlingInfoType);
            // The default chain is restored with null state.
            ExecuteRestoration(null, defaultStackHandlingInfo.ViewModels);
        }

        private void ExecuteRestoration(object data, params Type[] viewModelsChain)
        {
            if (viewModelsChain == null || !viewModelsChain.Any())
            {
                throw new ArgumentException($"{viewModelsChain} should contain at least 1 view-model.");
            }

            // For handling info view models A, B, C the entries are A, B, C in order, and only C
            // carries the built state.
            var restoreInfo = viewModelsChain.Select(type => new PageRestoreInfo { ViewModelType = type }).ToList();
            restoreInfo.Last().State = data;

            _pageRestoreService.RestoreNavigationStack(_pagesStateStorage, restoreInfo);
        }
    }
}

/*
 * Connects a page to app-wide error notifications sent through IMessagingService.
 * SubscribeToNotifications registers handlers under MessagingCenterKey names. For service- and
 * business-layer errors they show an alert through the view model's DialogService; for session
 * expiry they show an alert and then log out. UnsubscribeFromNotifications removes the same three
 * subscriptions, using the same argument types.
 */
using System;
using System.Threading.Tasks;
using Common.Enums;
using Common.Infrastructure.DataServices.Interfaces;
using Common.ViewModels;
using Xamarin.Forms;

namespace Common.Infrastructure.Extensions
{
    public static class PageNotificationExtensions
    {
        public static void SubscribeToNotifications(this Page currentPage, BasePageViewModel model)
        {
            Subscribe<(string title, string message)>(currentPage, MessagingCenterKey.ServiceLayerErrorMessageKey.ToString(),
                async args => await model.DialogService.DisplayAlert(args.Argument.title, args.Argument.message, CommonResources.OkButton).ConfigureAwait(false));

            Subscribe<object>(currentPage, MessagingCenterKey.SessionExpiredErrorMessageKey.ToString(),
                async args =>
                {
                    await model.DialogService.DisplayAlert(CommonResources.SessionExpiredTitle, ApiResources.session_expired_error_message, CommonResources.OkButton).ConfigureAwait(false);
                    model.LogOut();
                });

            Subscribe<(string title, string message)>(currentPage, MessagingCenterKey.BusinessLayerErrorMessageKey.ToString(),
                async args => await model.DialogService.DisplayAlert(args.Argument.title, args.Argument.message, CommonResources.OkButton).ConfigureAwait(false));
        }

        public static void UnsubscribeFromNotifications(this Page currentPage)
        {
            // The messaging service comes from the container of the current application, which
            // must be a BaseApp for this cast.
            var messagingService = ((BaseApp)Application.Current).Container.Resolve<IMessagingService>();
            messagingService.Unsubscribe<NotificationArguments<(string title, string message)>>(currentPage, MessagingCenterKey.BusinessLayerErrorMessageKey.ToString());
            messagingService.Unsubscribe<NotificationArguments<object>>(currentPage, MessagingCenterKey.SessionExpiredErrorMessageKey.ToString());
            messagingService.Unsubscribe<NotificationArguments<(string title, string message)>>(currentPage, MessagingCenterKey.ServiceLayerErrorMessageKey.ToString());
        }

        private static void Subscribe<TArgs>(Page page, string key, Func<NotificationArguments<TArgs>, Task> action)
        {
            var messagingService = ((BaseApp)Application.Current).Container.Resolve<IMessagingService>();
            messagingService.Subscribe<NotificationArguments<TArgs>>(page, key, args =>
            {
                // Handlers run on the main thread because they show dialogs. The sender's
                // TaskCompletionSource, if present, completes only after the handler's task
                // finishes, so a sender awaiting it waits for the handler; if the handler throws,
                // it is not completed.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await action(args).ConfigureAwait(true);
                    args.TaskCompletionSource?.TrySetResult(true);
                });
            });
        }
    }
}

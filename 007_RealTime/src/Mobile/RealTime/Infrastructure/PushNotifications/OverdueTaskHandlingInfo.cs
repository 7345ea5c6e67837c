/*
 * Describes how an overdue-task push notification is opened: which view models form the stack and
 * what state the task location page receives. The stack is chosen each time ViewModels is read,
 * from the current CanShowSelectLocation setting. When location selection is allowed, the stack
 * runs login, task summary, task location; otherwise it runs login, task location with menu.
 * BuildPageState turns the notification's location id into the task location page state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RealTime.ViewModels.Login;
using RealTime.ViewModels.TaskLocation;
using RealTime.ViewModels.TaskSummary;

namespace RealTime.Infrastructure.PushNotifications
{
    public class OverdueTaskHandlingInfo : ImpactBaseHandlingInfo
    {
        public override Type[] ViewModels =>
            CanShowSelectLocation
                ? new[]
                {
                    typeof(LoginViewModel),
                    typeof(TaskSummaryViewModel),
                    typeof(TaskLocationViewModel)
                }
                : new[]
                {
                    typeof(LoginViewModel),
                    typeof(TaskLocationWithMenuViewModel)
                };

        /// <summary>
        /// This is read live from the settings singleton, so a change in that setting alters the
        /// next stack built.
        /// </summary>
        private static bool CanShowSelectLocation => AppSettings.Instance.CanShowSelectLocation;

        public override object BuildPageState(Dictionary<string, string> pushNotificationData)
        {
            if (pushNotificationData == null)
            {
                throw new ArgumentNullException(nameof(pushNotificationData));
            }

            // A missing LOCATION_ID key throws KeyNotFoundException, and a non-numeric value
            // throws FormatException. The invariant culture keeps parsing independent of the
            // device locale.
            var locationId = long.Parse(pushNotificationData["LOCATION_ID"], CultureInfo.InvariantCulture);

            if (!CanShowSelectLocation)
            {
                return new TaskLocationContentViewModel.State(new TaskLocationContentViewModel.NavigationData(locationId, true));
            }

            return new TaskLocationContentViewModel.State(new TaskLocationContentViewModel.NavigationData(locationId, true));
        }
    }
}

/*
 * Maps push notification type keys to the handling info classes for RealTime, with a default class
 * for any type not listed here. The registrar receives these mappings when App initializes the
 * push notification handler.
 */
using Common.Infrastructure.Interfaces.PushNotifications;
using RealTime.Infrastructure.PushNotifications;

namespace RealTime
{
    internal class ImpactPushNotificationHandlingInfoRegistrations : IHandlingInfoRegistrations
    {
        #region IHandlingInfoRegistrations impementation

        public void Register(IHandlingInfoRegistrar registrar)
        {
            registrar.RegisterDefaultHandlingInfo<DefaultHandlingInfo>();

            // Each type string is bound to one handling info class; the three line-check keys
            // share LineCheckHandlingInfo.
            registrar.RegisterHandlingInfoForType<OverdueTaskHandlingInfo>("OVERDUE_TASK");
            registrar.RegisterHandlingInfoForType<MetricsHandlingInfo>("METRICS");
            registrar.RegisterHandlingInfoForType<LineCheckHandlingInfo>("UPCOMING_LC");
            registrar.RegisterHandlingInfoForType<LineCheckHandlingInfo>("INCOMPLETE_LC");
            registrar.RegisterHandlingInfoForType<LineCheckHandlingInfo>("FAILED_LC");
        }

        #endregion
    }
}

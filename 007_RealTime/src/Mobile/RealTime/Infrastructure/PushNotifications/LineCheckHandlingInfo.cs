/*
 * Treats line-check notifications exactly like overdue-task ones, inheriting both the screen stack
 * and the page state.
 */
namespace RealTime.Infrastructure.PushNotifications
{
    public class LineCheckHandlingInfo : OverdueTaskHandlingInfo
    {
    }
}

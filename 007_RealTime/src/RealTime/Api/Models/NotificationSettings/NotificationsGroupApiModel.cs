/*
 * One notification group as returned by GetNotificationSettingsAsync: its id, description, event
 * type and contained events.
 */
using System.Collections.Generic;

namespace RealTime.Api.Models.NotificationSettings
{
    public class NotificationsGroupApiModel
    {
        public string EventGroupDescription { get; set; }
        public long EventGroupId { get; set; }
        public string EventType { get; set; }
        public IList<NotificationTypeApiModel> Events { get; set; }
    }
}

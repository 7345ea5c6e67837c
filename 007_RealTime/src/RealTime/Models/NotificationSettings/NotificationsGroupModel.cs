/*
 * A described group of notification events of one event type, with each event held as a
 * NotificationTypeModel.
 */
using System.Collections.Generic;

namespace RealTime.Models.NotificationSettings
{
    public class NotificationsGroupModel
    {
        #region Properties

        public string EventGroupDescription { get; set; }
        public long EventGroupId { get; set; }
        public string EventType { get; set; }
        public IList<NotificationTypeModel> Events { get; set; }

        #endregion
    }
}

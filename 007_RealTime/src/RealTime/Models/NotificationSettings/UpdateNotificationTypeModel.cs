/*
 * An immutable change for turning one notification event on or off. The constructor sets all three
 * values, and they cannot change afterwards because the properties have no setters.
 */
namespace RealTime.Models.NotificationSettings
{
    public class UpdateNotificationTypeModel
    {
        #region Properties

        public string EventType { get; }
        public long EventId { get; }
        public bool Checked { get; }

        #endregion
        
        #region Constructors

        public UpdateNotificationTypeModel(string eventType, long eventId, bool isChecked)
        {
            EventType = eventType;
            EventId = eventId;
            Checked = isChecked;
        }

        #endregion
    }
}

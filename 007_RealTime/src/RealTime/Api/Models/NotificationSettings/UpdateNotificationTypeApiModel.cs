/*
 * One event change posted by UpdateNotificationSettingsAsync: its event type, id and new checked
 * state.
 */
namespace RealTime.Api.Models.NotificationSettings
{
    public class UpdateNotificationTypeApiModel
    {
        public string EventType { get; set; }
        public long EventId { get; set; }
        public bool Checked { get; set; }
    }
}

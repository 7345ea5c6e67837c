/*
 * One event in a notification group, with its id, description and checked flag.
 */
namespace RealTime.Api.Models.NotificationSettings
{
    public class NotificationTypeApiModel
    {
        public string EventDescription { get; set; }
        public long EventId { get; set; }
        public bool Checked { get; set; }
    }
}

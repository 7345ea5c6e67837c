/*
 * One notification event, holding its description, its id and whether it is turned on.
 */
namespace RealTime.Models.NotificationSettings
{
    public class NotificationTypeModel
    {
        #region Properties

        public string EventDescription { get; set; }
        public long EventId { get; set; }
        public bool Checked { get; set; }

        #endregion
    }
}

/*
 * Holds a nullable enabled flag together with a NotificationType value.
 */
namespace Common.Infrastructure.Services.Interfaces
{
	public struct NotificationSettings
	{
		public bool? IsEnabled { get; set; }

		public NotificationType Types { get; set; }
	}
}

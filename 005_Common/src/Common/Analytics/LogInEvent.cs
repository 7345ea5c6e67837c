/*
 * The name is LogIn on success and LogInFailed on failure.
 */
namespace Common.Analytics
{
    public class LogInEvent : AnalyticsEvent
    {
        public LogInEvent(bool isSuccess) : base("LogIn" + (isSuccess ? string.Empty : "Failed"))
        {
        }
    }
}

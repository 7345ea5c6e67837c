/*
 * Runs a first start with no server: the notifications prompt comes up over the login screen, and
 * after it is dismissed the username field takes typed text.
 */
using Xunit;

namespace RealTime.Tests.Start
{
    public class StartTests
    {
        [Fact]
        public void FirstStart_AsksForNotificationsOverTheLoginScreen_WhoseFieldsTakeText()
        {
            var screen = AppProcess.Run("show\ntap 1\ntype 1 manager");

            Assert.Contains("== AllowNotificationsPage ==\nAllow notifications", screen);
            // Everything from the first login render onward, so the empty fields and the typed
            // username are both checked.
            var login = screen.Substring(screen.IndexOf("== LoginPage ==", System.StringComparison.Ordinal));
            Assert.Contains("[1] Username: \"\"", login);
            Assert.Contains("[2] Password: \"\"", login);
            Assert.Contains("(Log in)", login);
            Assert.Contains("[1] Username: \"manager\"", login);
        }
    }
}

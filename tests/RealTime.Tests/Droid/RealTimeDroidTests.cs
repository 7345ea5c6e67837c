/*
 * Checks the local task-notification service: a reminder with a delay is scheduled as an alarm
 * whose intent targets AlarmHandler, an overdue one with zero delay is handed to the device at
 * once, and cancelling removes the alarms the test added.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using RealTime.Droid.Dependency;
using RealTime.Wearable.Enums;
using Xamarin.Forms.Internals;
using Xunit;

namespace RealTime.Tests.Droid
{
    public class RealTimeDroidTests
    {
        public RealTimeDroidTests()
        {
            Environment.SetEnvironmentVariable("STANDIN_FILES_DIR", Directory.CreateTempSubdirectory().FullName);
            _ = new global::Common.Droid.MainApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
        }

        [Fact]
        public void LocalNotifications_ScheduleAReminderAlarm_PostADueOneAtOnce_AndCancelAll()
        {
            var service = new LocalNotificationService();
            // Comparing with Except against the alarms present here keeps alarms from elsewhere
            // out of the asserts.
            var others = AlarmManager.Scheduled;

            service.SetTaskNotification(7, "Count the safe", "Before close", 1800, "TEAMWORX", TaskState.Normal);
            var alarm = Assert.Single(AlarmManager.Scheduled.Except(others));
            // A delay of 1800 seconds must put the trigger between 1,790,000 and 1,800,000 ms
            // ahead of now, leaving ten seconds for the call itself.
            Assert.InRange(alarm.TriggerTime - Java.Lang.JavaSystem.CurrentTimeMillis(), 1790_000, 1800_000);
            Assert.Equal(typeof(AlarmHandler), alarm.Operation.Intent.Component);

            service.SetTaskNotification(8, "Order bread", "Now", 0, "TEAMWORX", TaskState.Overdue);
            // The posted notification's line ends with the title, a colon and the text.
            Assert.Contains(StandInDevice.HandedOver, line => line.StartsWith("notification ", StringComparison.Ordinal) && line.EndsWith(" Order bread: Now", StringComparison.Ordinal));

            service.CancelAllTaskNotifications();
            Assert.Empty(AlarmManager.Scheduled.Except(others));
        }
    }
}

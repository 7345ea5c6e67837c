using System;
using System.IO;
using System.Linq;
using System.Threading;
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
            var others = AlarmManager.Scheduled;

            service.SetTaskNotification(7, "Count the safe", "Before close", 1800, "TEAMWORX", TaskState.Normal);
            var alarm = Assert.Single(AlarmManager.Scheduled.Except(others));
            Assert.InRange(alarm.TriggerTime - Java.Lang.JavaSystem.CurrentTimeMillis(), 1790_000, 1800_000);
            Assert.Equal(typeof(AlarmHandler), alarm.Operation.Intent.Component);

            service.SetTaskNotification(8, "Order bread", "Now", 0, "TEAMWORX", TaskState.Overdue);
            Assert.Contains("notification Order bread: Now", StandInDevice.HandedOver);

            service.CancelAllTaskNotifications();
            Assert.Empty(AlarmManager.Scheduled.Except(others));
        }

        [Fact]
        public void DueReminderAlarm_PostsItsNotification()
        {
            var service = new LocalNotificationService();
            var others = AlarmManager.Scheduled;

            service.SetTaskNotification(9, "Check fryer", "In 15 minutes", 0.2, "TEAMWORX", TaskState.Critical);

            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!StandInDevice.HandedOver.Contains("notification Check fryer: In 15 minutes") && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
            }

            Assert.Contains("notification Check fryer: In 15 minutes", StandInDevice.HandedOver);
            Assert.Empty(AlarmManager.Scheduled.Except(others));
        }
    }
}

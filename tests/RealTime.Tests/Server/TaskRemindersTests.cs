using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Common.Api.Abstract;
using Common.Attributes;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.DataServices.Interfaces;
using Common.UI.Interfaces.Managers;
using RealTime.Droid.Dependency;
using RealTime.Managers;
using RealTime.ViewModels.TaskList;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace RealTime.Tests.Server
{
    /// <summary>Today's task list, its sync and the reminders it schedules, as Android opens and fires them.</summary>
    [Collection("in-process app")]
    public class TaskRemindersTests : IClassFixture<ServerProcess>
    {
        private readonly ServerProcess _server;

        public TaskRemindersTests(ServerProcess server)
        {
            _server = server;
        }

        [Fact]
        public async Task TaskList_SyncsTodaysTasks_AndSchedulesRemindersWhoseNotificationOpensTheList()
        {
            InProcessApp.Resolve<ILoginService>();
            ApiService.ServerUrl = _server.Url;
            Assert.True(await InProcessApp.Resolve<ILoginService>().LoginAsync("clerk", "clerk1"));
            Assert.True(await InProcessApp.Resolve<ILocationManager>().SelectLocation(1002, false));

            Open(new Intent(Android.App.Application.Context, typeof(global::RealTime.Droid.TasksActivity)));
            InProcessApp.WaitFor(() => Visible<TaskListViewModel>()?.Items?.Count() == 3);
            var list = Visible<TaskListViewModel>();

            Assert.Equal(new[] { "Mop the floors", "Produce delivery", "Dairy order" }, list.Items.Select(task => task.Description.Split('\n')[0]));
            var sync = InProcessApp.Resolve<ISyncManager>();
            Assert.True(global::RealTime.AppSettings.Instance.NeedToCheckConnectionStatus);
            Assert.False(await sync.RunSyncDataAsync(false));
            global::RealTime.AppSettings.Instance.IsManualUpdate = true;
            Assert.True(await sync.RunSyncDataAsync(false));
            if (DateTime.Now.TimeOfDay < new TimeSpan(23, 40, 0))
            {
                var alarm = AlarmManager.Scheduled.First();
                Assert.Equal(typeof(AlarmHandler), alarm.Operation.Intent.Component);
                var posted = NotificationManagerCompat.Posted.Count;

                InProcessApp.OnMain(() => new AlarmHandler().OnReceive(Android.App.Application.Context, alarm.Operation.Intent));
                var reminder = NotificationManagerCompat.Posted.Skip(posted).Single();
                Assert.StartsWith("Vendor Order", reminder.Title);

                await InProcessApp.Resolve<INavigationService>().PushByAttributeAsync<HomeAttribute>();
                InProcessApp.WaitFor(() => Visible<object>() != null && !(Visible<object>() is TaskListViewModel));
                Open(reminder.ContentIntent.Intent);
                InProcessApp.WaitFor(() => Visible<TaskListViewModel>()?.Items?.Count() == 3);
            }
        }

        /// <summary>Android starts the activity of an intent: a tapped reminder's, or one that the app starts.</summary>
        private static void Open(Intent intent) => InProcessApp.OnMain(() =>
        {
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            new Instrumentation().CallActivityOnCreate(activity, null);
        });

        private static T Visible<T>() where T : class =>
            ((Xamarin.Forms.Application.Current.MainPage as NavigationPage)?.CurrentPage is FlyoutPage flyout ? flyout.Detail : null)?.BindingContext as T;
    }
}

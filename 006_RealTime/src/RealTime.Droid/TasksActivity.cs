using Android.App;
using Android.Content;
using Android.OS;
using Common.Infrastructure.Interfaces;
using RealTime.ViewModels.TaskList;

namespace RealTime.Droid
{
    /// <summary>
    /// Opened by a tapped task reminder: it keeps the task to show, opens today's task list in the running app and
    /// brings the app to the front.
    /// </summary>
    public class TasksActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            AppSettings.SelectedTaskId = Intent.GetLongExtra("TaskId", 0);
            if (Xamarin.Forms.Application.Current is App app)
            {
                _ = app.Container.Resolve<INavigationService>().PushAsync<TaskListViewModel>();
            }

            StartActivity(new Intent(this, typeof(MainActivity)));
            Finish();
        }
    }
}

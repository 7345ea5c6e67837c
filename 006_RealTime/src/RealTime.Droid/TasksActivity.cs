using Android.App;
using Android.Content;
using Android.OS;

namespace RealTime.Droid
{
    /// <summary>
    /// Opened by a tapped task reminder: it keeps the task to show and brings the app to the front.
    /// </summary>
    public class TasksActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            AppSettings.SelectedTaskId = Intent.GetLongExtra("TaskId", 0);
            StartActivity(new Intent(this, typeof(MainActivity)));
            Finish();
        }
    }
}

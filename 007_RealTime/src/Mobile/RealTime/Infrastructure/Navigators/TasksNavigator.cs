/*
 * Opens the tasks area. When location selection is allowed it shows the task summary; otherwise it
 * goes straight to the task location screen for the current location. A null navigation service
 * makes ExecuteAsync return without navigating.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces;
using RealTime.Attributes;
using RealTime.ViewModels.TaskLocation;
using RealTime.ViewModels.TaskSummary;

namespace RealTime.Infrastructure.Navigators
{
    [Tasks]
    public class TasksNavigator : INavigator
    {
        public async Task ExecuteAsync(INavigationService navigationService)
        {
            if (navigationService != null)
            {
                if (AppSettings.Instance.CanShowSelectLocation)
                {
                    await navigationService.PushAsync<TaskSummaryViewModel>().ConfigureAwait(false);
                }
                else
                {
                    // The navigation data carries the current location's key and false. The
                    // overdue-task push handler builds the same data type with true.
                    await navigationService.PushAsync<TaskLocationWithMenuViewModel, TaskLocationContentViewModel.NavigationData>(
                        new TaskLocationContentViewModel.NavigationData(AppSettings.Instance.CurrentLocation.Key, false)).ConfigureAwait(false);
                }
            }
        }
    }
}

using RealTime.ViewModels.Clarification;

namespace RealTime.Pages.Clarification
{
    /// <summary>
    /// Explains why the app asks for notifications before it asks the system.
    /// </summary>
    public class AllowNotificationsPage : BaseClarificationPage<AllowNotificationsViewModel>
    {
    }
}

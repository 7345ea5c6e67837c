using AView = Android.Views.View;

namespace Common.UI.Droid.Extensions
{
    public static class AutomationExtension
    {
        /// <summary>
        /// Android's UI tests find a view by its content description.
        /// </summary>
        public static void SetAutomationId(this AView view, string automationId)
        {
            view.ContentDescription = automationId;
        }
    }
}

/*
 * Chooses a cell template for each picker item, using the item's Model: the no-tasks cell, the
 * open-app cell or the normal task location cell. The three templates are created once per
 * selector and reused for every item.
 */
using RealTime.Models.TaskLocation;
using RealTime.ViewModels.Picker;
using RealTime.ViewModels.TaskLocation;
using Xamarin.Forms;

namespace RealTime.Views.TaskLocation
{
    public class TaskLocationItemSelector : DataTemplateSelector
    {
        DataTemplate _emptyItemTemplate = new DataTemplate(typeof(NoTasksItemCell));
        DataTemplate _normalItemTemplate = new DataTemplate(typeof(TaskLocationItemCell));
        DataTemplate _openAppItemTemplate = new DataTemplate(typeof(TaskLocationOpenAppItemCell));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Anything other than a PickerItemViewModel<TaskModel>, including null, falls through
            // to the empty template at the end.
            var TaskLocationItem = item as PickerItemViewModel<TaskModel>;

            if (TaskLocationItem != null)
            {
                if(TaskLocationItem.Model == null)
                {
                    return _emptyItemTemplate;
                }
                else if (TaskLocationItem.Model.IsCounterAppLabelVisible || TaskLocationItem.Model.IsReconcilerAppLabelVisible)
                {
                    return _openAppItemTemplate;
                }
                else
                {
                    return _normalItemTemplate;
                }
                
            }

            return _emptyItemTemplate;
        }

    }
}

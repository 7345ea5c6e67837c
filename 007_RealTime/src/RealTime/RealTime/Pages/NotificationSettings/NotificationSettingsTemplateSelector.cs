/*
 * Picks a group header cell for NotificationSettingsHeaderViewModel items and an item cell for
 * anything else, reusing two templates created once per selector.
 */
using RealTime.ViewModels.NotificationSettings;
using RealTime.Views.Picker;
using Xamarin.Forms;

namespace RealTime.Pages.NotificationSettings
{
	public class NotificationSettingsTemplateSelector : DataTemplateSelector
	{
		private readonly DataTemplate _groupHeaderTemplate = new DataTemplate(typeof(PickerGroupHeaderCell));
		private readonly DataTemplate _itemTemplate = new DataTemplate(typeof(PickerItemCell));

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			if (item is NotificationSettingsHeaderViewModel)
				return _groupHeaderTemplate;
			// Null items also reach this branch.
			return _itemTemplate;
		}
	}
}

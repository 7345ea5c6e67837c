/*
 * Lists notification settings under a banner that shows only when notifications are off at system
 * level. A Done button below becomes active only while the view model reports unsaved changes.
 * Controls are created in Initialize, stacked top to bottom in BuildLayout, styled in ApplyStyles,
 * then bound to the view model in SetBindings.
 */
using Common.Infrastructure.Extensions;
using static Common.Resources.AppResources;
using Common.UI.Converters;
using Common.UI.CustomControls;
using Common.UI.Extensions;
using static RealTime.Resources.AppResources;
using RealTime.ViewModels.NotificationSettings;
using Common.Infrastructure.Converters;
using Xamarin.Forms;
using Constants = RealTime.Resources.AppResources.Constants;

namespace RealTime.Pages.NotificationSettings
{
	public class NotificationSettingsPage : BasePage<NotificationSettingsViewModel>
	{
		private ExtendedListView _listView;
		private ExtendedButton _doneButton;
		private ExtendedLabel _label;
		private ContentView _labelContainer;
		private StackLayout _mainLayout;

		/// <summary>
		/// Left, top, right and bottom padding of 18, 9, 18 and 7, each passed through
		/// DeviceExtensions.DeviceValue.
		/// </summary>
		private static readonly Thickness EnableNotificationMessagePadding =
			new Thickness(DeviceExtensions.DeviceValue(18),
						  DeviceExtensions.DeviceValue(9),
						  DeviceExtensions.DeviceValue(18),
						  DeviceExtensions.DeviceValue(7));

		public NotificationSettingsPage() : base(true, false)
		{

		}

		public override void Initialize()
		{
			base.Initialize();

			_label = new ExtendedLabel
			{
				AutomationId = $"{GetType().Name}__label",
				Text = MobileResources.EnableNotificationsSettings,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center
			};

			// Starts hidden. The binding in SetBindings then shows it only while
			// NotificationsInSystemEnabled is false.
			_labelContainer = new ContentView
			{
				AutomationId = $"{GetType().Name}__labelContainer",
				IsVisible = false,
				Padding = EnableNotificationMessagePadding,
				Content = _label,
				BackgroundColor = RealTime.Resources.AppResources.Colors.EnableNotificationsLabelBackground
			};

			// Recycling both elements and templates needs a selector whose templates are built
			// from cell types, which NotificationSettingsTemplateSelector supplies. Uneven rows
			// with RowHeight -1 let each cell size itself.
			_listView = new ExtendedListView(ListViewCachingStrategy.RecycleElementAndDataTemplate, false)
			{
				AutomationId = $"{GetType().Name}__listView",
				Header = new SeparatorView(Common.Resources.AppResources.Colors.SeparatorColor),
				SeparatorVisibility = SeparatorVisibility.Default,
				SeparatorColor = Common.Resources.AppResources.Colors.SeparatorColor,
				HasUnevenRows = true,
				RowHeight = -1,
				ItemTemplate = new NotificationSettingsTemplateSelector()
			};

			// Stays disabled until the IsDirty binding turns it on.
			_doneButton = new ExtendedButton
			{
				AutomationId = $"{GetType().Name}__doneButton",
				IsEnabled = false,
				Text = MobileResources.Done
			};
		}

		public override void BuildLayout()
		{
			base.BuildLayout();

			// Passes null, so the third navigation bar slot stays empty.
			NavigationBar.AddItems(BackButton, TitleLabel, null);

			_mainLayout = new StackLayout
			{
				AutomationId = $"{GetType().Name}__mainLayout",
				Spacing = 0
			};
			_mainLayout.Children.Add(_labelContainer);
			_mainLayout.Children.Add(_listView);
			_mainLayout.Children.Add(_doneButton);

			// Pins the stack at the origin and sizes it to the layout's full width and height.
			// With zero spacing, the banner, list and button sit flush against each other.
			RootRelativeLayout.Children.Add(_mainLayout,
											Constraint.Constant(0),
											Constraint.Constant(0),
											Constraint.RelativeToParent(relativeLayout => relativeLayout.Width),
											Constraint.RelativeToParent(relativeLayout => relativeLayout.Height));
		}

		public override void ApplyStyles()
		{
			base.ApplyStyles();

			_doneButton.SetStyle(RealTime.Resources.AppResources.Styles.ButtonMain);
			_label.SetStyle(RealTime.Resources.AppResources.Styles.EnableNotificationsLabelStyle);
		}

		public override void SetBindings()
		{
			base.SetBindings();

			_doneButton.SetBinding(Button.CommandProperty, nameof(NotificationSettingsViewModel.SaveCommand));
			_doneButton.SetBinding(IsEnabledProperty, nameof(NotificationSettingsViewModel.IsDirty));
			// Opacity also follows IsDirty, through a converter given the values 1 and 0.6.
			_doneButton.SetBinding(OpacityProperty, nameof(NotificationSettingsViewModel.IsDirty), converter: new DisableOpacityConverter(1, 0.6));
			_labelContainer.SetBinding(IsVisibleProperty, nameof(NotificationSettingsViewModel.NotificationsInSystemEnabled),
										converter: new InverseBooleanConverter());
			_listView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, nameof(NotificationSettingsViewModel.Items));
		}
	}
}

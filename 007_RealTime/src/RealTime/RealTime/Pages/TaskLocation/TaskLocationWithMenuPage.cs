/*
 * Detail page that wraps a TaskLocationContentView filling the whole page. A filter icon in the
 * navigation bar takes its visibility, image and tap action from the content view's own view model
 * through dotted binding paths.
 */
using static Common.Resources.AppResources;
using Common.UI.Interfaces;
using Common.UI.Views;
using RealTime.Infrastructure.Converters;
using static RealTime.Resources.AppResources;
using RealTime.ViewModels.TaskLocation;
using RealTime.Views.TaskLocation;
using Xamarin.Forms;
using AppResources = Common.Resources.AppResources;
using Constants = RealTime.Resources.AppResources.Constants;

namespace RealTime.Pages.TaskLocation
{
	public class TaskLocationWithMenuPage : BaseDetailPage<TaskLocationWithMenuViewModel>
	{
		private Image _taskSettingsImage;
		private TapGestureRecognizer _taskSettingsGestureRecognizer;
		private TaskLocationContentView _taskLocationContentView;

		public override void Initialize()
		{
			// Created and added to Subviews before base.Initialize runs, so it is already
			// registered at that point. ViewModel must already be set here.
			_taskLocationContentView = new TaskLocationContentView
			{ 
				AutomationId = $"{GetType().Name}__taskLocationContentView",
				ViewModel = ViewModel.TaskLocationContentViewModel
			};
			Subviews.Add(_taskLocationContentView);

			base.Initialize();

			_taskSettingsGestureRecognizer = new TapGestureRecognizer();

			// The fixed filter_default source holds only until the Source binding applies the
			// converted IsFilterCustom value.
			_taskSettingsImage = new Image
			{
				AutomationId = $"{GetType().Name}__taskSettingsImage",
				Source = ImageSource.FromFile("filter_default"),
				HeightRequest = Constants.NavigationBarIconSize,
				WidthRequest = Constants.NavigationBarIconSize,
			};

			// The tap recognizer carries the command because Image has no command property of its
			// own.
			_taskSettingsImage.GestureRecognizers.Add(_taskSettingsGestureRecognizer);
		}

		public override void BuildLayout()
		{
			base.BuildLayout();

			NavigationBar.AddItems(null, null, _taskSettingsImage);

			// Sized to the parent's full width and height.
			RootRelativeLayout.Children.Add(_taskLocationContentView,
				widthConstraint: Constraint.RelativeToParent(p => p.Width),
				heightConstraint: Constraint.RelativeToParent(p => p.Height));
		}

		public override void ApplyStyles()
		{
			base.ApplyStyles();

			ProtectedRootRelativeLayout.BackgroundColor = AppResources.Colors.Navi900;
		}

		public override void SetBindings()
		{
			base.SetBindings();

			_taskSettingsImage.SetBinding(IsVisibleProperty, $"{nameof(TaskLocationWithMenuViewModel.TaskLocationContentViewModel)}.{nameof(TaskLocationContentViewModel.IsFilterAvailable)}");

			_taskSettingsImage.SetBinding(Image.SourceProperty, $"{nameof(TaskLocationWithMenuViewModel.TaskLocationContentViewModel)}.{nameof(TaskLocationContentViewModel.IsFilterCustom)}", BindingMode.Default, new FilterIconConverter());
			// Tapping the icon runs TaskSettingsCommand on the nested view model.
			_taskSettingsGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, $"{nameof(TaskLocationWithMenuViewModel.TaskLocationContentViewModel)}.{nameof(TaskLocationContentViewModel.TaskSettingsCommand)}");
		}
	}
}

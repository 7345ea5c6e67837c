/*
 * Shows the task location screen by wrapping a TaskLocationContentView that fills the page and
 * adding a filter icon to the navigation bar. All state comes from the page ViewModel's
 * TaskLocationContentViewModel. That view model is handed to the content view directly, and the
 * icon's visibility, image and tap command are bound through nested paths to it. Initialize must
 * run before BuildLayout and SetBindings, because both use the views it creates.
 */
using Common.UI.Pages;
using RealTime.Infrastructure.Converters;
using RealTime.Resources;
using RealTime.ViewModels.TaskLocation;
using RealTime.Views.TaskLocation;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace RealTime.Pages.TaskLocation
{
    public class TaskLocationPage : BasePage<TaskLocationViewModel>
    {
        private Image _taskSettingsImage;
        private TapGestureRecognizer _taskSettingsGestureRecognizer;
        private TaskLocationContentView _taskLocationContentView;

        public TaskLocationPage() : base(true, false)
        {
        }

        /// <summary>
        /// Initializes subviews.
        /// </summary>
        public override void Initialize()
        {
            // ViewModel is dereferenced here, so it must already be set when Initialize runs. The
            // content view is added to Subviews before base.Initialize is called. The settings
            // image below is created afterwards, is not added to Subviews, and reaches the screen
            // only through the navigation bar.
            _taskLocationContentView = new TaskLocationContentView()
            {
                AutomationId = GetType().Name + "__taskLocationContentView",
                ViewModel = ViewModel.TaskLocationContentViewModel
            };

            Subviews.Add(_taskLocationContentView);
            base.Initialize();

            _taskSettingsGestureRecognizer = new TapGestureRecognizer();

            _taskSettingsImage = new Image()
            {
                AutomationId = GetType().Name + "__taskSettingsImage",
                Source = ImageSource.FromFile("filter_default"),
                HeightRequest = AppResources.Constants.NavigationBarIconSize,
                WidthRequest = AppResources.Constants.NavigationBarIconSize,
                GestureRecognizers =
                {
                    _taskSettingsGestureRecognizer
                }
            };

        }

        /// <summary>
        /// Here you should build page layout.
        /// 
        /// Rule:
        /// Use already initialized properties of page (Initialize method) and just build layout.
        /// </summary>
        public override void BuildLayout()
        {
            base.BuildLayout();

            // The settings image takes the third slot, after the inherited back button and title
            // label.
            NavigationBar.AddItems(BackButton, TitleLabel, _taskSettingsImage);

            // The x and y constraints are left null, and the width and height track the parent, so
            // the content view is stretched over the whole root layout.
            RootRelativeLayout.Children.Add(
                _taskLocationContentView,
                null,
                null,
                Constraint.RelativeToParent(p => p.Width),
                Constraint.RelativeToParent(p => p.Height));
        }

        /// <summary>
        /// Applies global styles. 
        /// </summary>
        public override void ApplyStyles()
        {
            base.ApplyStyles();

            ProtectedRootRelativeLayout.BackgroundColor = Common.Resources.AppResources.Colors.Navi900;
        }

        /// <summary>
        /// Initializes bindings among ViewModel and subviews.
        /// </summary>
        /// <remarks>
        /// ViewModel should be initialized up to this point. 
        /// </remarks>
        public override void SetBindings()
        {
            base.SetBindings();

            // nameof yields only the last identifier, for example "IsFilterAvailable", so the
            // nested path is joined by hand with a dot and resolved against the page's binding
            // context.
            _taskSettingsImage.SetBinding(IsVisibleProperty, $"{nameof(ViewModel.TaskLocationContentViewModel)}.{nameof(ViewModel.TaskLocationContentViewModel.IsFilterAvailable)}");
            // FilterIconConverter turns the IsFilterCustom flag into an image, replacing the
            // "filter_default" source set in Initialize once the binding applies.
            _taskSettingsImage.SetBinding(Image.SourceProperty, $"{nameof(ViewModel.TaskLocationContentViewModel)}.{nameof(ViewModel.TaskLocationContentViewModel.IsFilterCustom)}", converter: new FilterIconConverter());
            _taskSettingsGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, $"{nameof(ViewModel.TaskLocationContentViewModel)}.{nameof(ViewModel.TaskLocationContentViewModel.TaskSettingsCommand)}");
        }
    }
}

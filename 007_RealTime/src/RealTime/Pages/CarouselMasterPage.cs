/*
 * Shows the master menu as a horizontal carousel with a dot indicator. It has one slide for the
 * accessible applications list when that list is non-empty, plus a final slide for the binding
 * context itself. Initialize creates the carousel and indicator, and BuildLayout stacks them with
 * a separator. SetBindings ties the view model's AccessibleApplications to a private bindable
 * property. Its change handler rebuilds the slides only when the sequence of application types
 * differs. OnIsPresentedSet moves the carousel to the last slide each time the presentation state
 * is set.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Helpers;
using Common.Infrastructure.AppState;
using static Common.Resources.AppResources;
using Common.UI.CustomControls;
using Common.UI.Interfaces;
using Common.UI.Providers;
using Common.UI.ViewModels.Master;
using Common.UI.Views.Master;

using RealTime.ViewModels.Home.Master;
using RealTime.Views;

using Xamarin.Forms;

namespace RealTime.Pages
{
    /// <summary>
    /// <see cref="ContentPage"/> for detail masters.
    /// </summary>
    public class CarouselMasterPage : ContentPage, IPageInitializable
    {
        /// <summary>
        /// Linked to the carousel through its IndicatorView property, so it shows one dot per slide
        /// and highlights the current one.
        /// </summary>
        private IndicatorView _indicatorView;
        private CarouselView _carouselView;

        /// <summary>
        /// Binding property for the <see cref="AccessibleApplications"/>.
        /// </summary>
        private static readonly BindableProperty AccessibleApplicationsProperty =
            BindingHelper.Create<CarouselMasterPage, IList<ApplicationItemViewModel>>(nameof(HomeMasterViewModel.AccessibleApplications), propertyChanged: AccessibleApplicationsPropertyChanged);


        /// <summary>
        /// Gets the <see cref="HomeMasterViewModel"/> binding context.
        /// </summary>
        protected HomeMasterViewModel ViewModel => BindingContext as HomeMasterViewModel;

        /// <inheritdoc/>
        public void Initialize()
        {
            Title = nameof(CarouselMasterPage);
            // The bottom padding equals the bottom safe-area inset, so the indicator stays clear
            // of that area.
            Padding = new Thickness { Bottom = BaseAppSettings.Instance.SafeArea.Bottom };
            _indicatorView = new IndicatorView
            {
                Padding = new Thickness(0, 6),
                BackgroundColor = Common.Resources.AppResources.Colors.Navi600,
                IndicatorColor = Common.Resources.AppResources.Colors.ReleaseNotesIndicator,
                SelectedIndicatorColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IndicatorSize = 7
            };
            // Loop is off, so the first and last slides are true ends. TemplateSelector picks each
            // slide's view from the item's type.
            _carouselView = new CarouselView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new TemplateSelector(),
                Loop = false,
                IndicatorView = _indicatorView,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never
            };
        }

        /// <inheritdoc/>
        public void BuildLayout()
        {
            // The carousel takes the free height, and the separator and indicator sit below it.
            Content = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    _carouselView,
                    new SeparatorView(Common.Resources.AppResources.Colors.Navi300),
                    _indicatorView
                }
            };
        }

        /// <inheritdoc/>
        public void ApplyStyles()
        {
            BackgroundColor = Common.Resources.AppResources.Colors.Navi600;
        }

        /// <inheritdoc/>
        public void SetContext()
        {
        }

        /// <inheritdoc/>
        public void SetBindings()
        {
            // Changes to the bound list are routed to AccessibleApplicationsPropertyChanged.
            this.SetBinding(AccessibleApplicationsProperty, nameof(ViewModel.AccessibleApplications));
        }

        /// <inheritdoc/>
        public void OnIsPresentedSet(bool isPresented)
        {
            // ItemsSource is only assigned, as an object array, by the change handler, so nothing
            // happens before the first change. The last index is the menu options slide, and the
            // move is posted to the main thread.
            if (_carouselView.ItemsSource is object[] items)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => _carouselView.Position = items.Length - 1);
            }
        }

        /// <summary>
        /// Delegate for when the binding property changes.
        /// </summary>
        /// <param name="bindable">Must be a <see cref="CarouselMasterPage"/>.</param>
        /// <param name="oldvalue">Old value as list of <see cref="ApplicationItemViewModel"/>.</param>
        /// <param name="newvalue">New value as list of <see cref="ApplicationItemViewModel"/>.</param>
        private static void AccessibleApplicationsPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is CarouselMasterPage carouselMaster)
            {
                var oldCollection = oldvalue as IList<ApplicationItemViewModel>;
                var newCollection = newvalue as IList<ApplicationItemViewModel>;

                // The rebuild runs when either list is null or the ApplicationType sequences
                // differ in content or order. For example, replacing [A, B] with a new list [A, B]
                // keeps the current slides, while [B, A] rebuilds them.
                if (oldCollection == null
                || newCollection == null
                || newCollection.Select(vm => vm.ApplicationType).SequenceEqual(oldCollection.Select(vm => vm.ApplicationType)) == false)
                {
                    // A non-empty list gives two slides, [list, BindingContext]. A null or empty
                    // list gives one slide, [BindingContext].
                    var items = newCollection != null && newCollection.Count > 0 ? new object[] { newCollection, carouselMaster.BindingContext } : new object[] { carouselMaster.BindingContext };
                    carouselMaster._carouselView.ItemsSource = items;
                    if (Device.RuntimePlatform == Device.iOS) // Carousel position change does not work properly on Android.
                    {
                        carouselMaster._carouselView.Position = items.Length - 1;
                    }
                    // With a single slide there is nothing to swipe to, so swiping is enabled only
                    // for two or more.
                    carouselMaster._carouselView.IsSwipeEnabled = items.Length > 1;
                }
            }
        }

        /// <summary>
        /// Selector for master page.
        /// </summary>
        private class TemplateSelector : DataTemplateSelector
        {
            /// <summary>
            /// Gets the applications data template.
            /// </summary>
            private DataTemplate ApplicationsDataTemplate { get; } = new DataTemplate(typeof(ApplicationsMasterView));

            /// <inheritdoc />
            protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            {
                if (item is IList<ApplicationItemViewModel>) // For my applications.
                {
                    // The applications list is rendered by ApplicationsMasterView.
                    return ApplicationsDataTemplate;
                }
                else if (item is MasterPageViewModel) // For menu options.
                {
                    // Menu options use a MasterView with a transparent background, so the page's
                    // own background shows through.
                    return MenuOptionsDataTemplate;
                }

                // Items of any other type get no template.
                return null;
            }

            /// <summary>
            /// Gets the menu options data template.
            /// </summary>
            private DataTemplate MenuOptionsDataTemplate { get; } = new DataTemplate(()=> new MasterView { BackgroundColor = Color.Transparent });
        }
    }
}

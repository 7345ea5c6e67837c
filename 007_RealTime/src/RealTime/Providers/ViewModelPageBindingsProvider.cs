/*
 * Pairs view model types with the page types used to display them, adding this app's pairs on top
 * of the default provider's registrations. Each RegisterBinding call links one view model type to
 * one page type. Generic shared pages are closed over the specific view model. The home pages are
 * picked by runtime platform, so only one platform's pair is registered.
 */
using Common.UI.Providers;

using RealTime.ViewModels.Clarification;
using RealTime.ViewModels.DrillDown1;
using RealTime.ViewModels.Home;
using RealTime.ViewModels.Home.Master;
using RealTime.ViewModels.Login;

using Xamarin.Forms;

namespace RealTime.Providers
{
    /// <summary>
    /// An implementation of <see cref="DefaultViewModelPageBindingsProvider"/>.
    /// </summary>
    public class ViewModelPageBindingsProvider : DefaultViewModelPageBindingsProvider
    {
        /// <summary>
        /// Registers the custom bindings.
        /// </summary>
        protected override void RegisterCustomBindings()
        {
            // The base registrations run first, and the app-specific pairs are added after them.
            base.RegisterCustomBindings();

            // Login
            RegisterBinding<LoginViewModel, Common.UI.Pages.Login.LoginPage<LoginViewModel>>();

            // Host name
            RegisterBinding<Common.UI.ViewModels.HostName.HostNameViewModel, Common.UI.Pages.HostName.HostNamePage<Common.UI.ViewModels.HostName.HostNameViewModel>>();

            // Home master
            RegisterBinding<HomeMasterViewModel, Pages.CarouselMasterPage>();

            // Detail (DD) flow
            RegisterBinding<DD1ViewModel, Pages.DrillDown1Page<DD1ViewModel>>();
            // The old-API view model reuses the same generic page, closed over its own type.
            RegisterBinding<DD1ViewModelOldApi, Pages.DrillDown1Page<DD1ViewModelOldApi>>();

            // Detail master
            RegisterBinding<HomeMasterDetailViewModel, Pages.Home.HomeMasterDetailPage>();

            // Allow notifications
            RegisterBinding<AllowNotificationsViewModel, Pages.Clarification.AllowNotificationsPage>();

            // Single sign on
            RegisterBinding<SsoWebViewModel, Common.UI.Pages.SingleSignOn.SsoWebPage>();

            // The platform is checked once, at registration time. iOS gets the generic iOS
            // HomePage, and any other platform gets the Android pages.
            if (Device.RuntimePlatform == Device.iOS)
            {
                RegisterBinding<ViewModels.Home.iOS.HomeViewModel, Pages.Home.iOS.HomePage<ViewModels.Home.iOS.HomeViewModel>>();
                RegisterBinding<ViewModels.Home.iOS.HomeViewModelOldApi, Pages.Home.iOS.HomePage<ViewModels.Home.iOS.HomeViewModelOldApi>>();
            }
            else
            {
                // On Android, both the current and the old-API home view models map to the same
                // non-generic HomePage.
                RegisterBinding<ViewModels.Home.Android.HomeViewModel, Pages.Home.Android.HomePage>();
                RegisterBinding<ViewModels.Home.Android.HomeViewModelOldApi, Pages.Home.Android.HomePage>();
            }
        }
    }
}

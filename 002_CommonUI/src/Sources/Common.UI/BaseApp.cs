/*
 * Hooks the shared UI services into the app lifecycle. Registration adds the UI registrar after
 * the base registrations, and service initialization sets up navigation, the startup page and
 * toasts. Both app-state saving and sleeping also persist page state. The startup page initializer
 * runs during service initialization on iOS, and from OnStart on other platforms.
 */
using System;
using Common.Infrastructure.Interfaces;
using Common.UI.Interfaces;
using Common.UI.ViewModels;
using Xamarin.Forms;
using Common.Infrastructure.PageRestore.Interfaces;

namespace Common.UI
{
    public abstract class BaseApp : Common.BaseApp
    {
        public override void SaveAppState()
        {
            base.SaveAppState();

            SavePagesState();
        }

        protected override void OnSleep()
        {
            base.OnSleep();

            SavePagesState();
        }

        protected override void RegisterDependencies(IDependencyContainer container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));

            base.RegisterDependencies(container);

            var registrar = new CommonUIDependenciesRegistrar();
            registrar.Register(container);
        }

        protected override void InitializeServices(IDependencyContainer container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));

            var navService = container.Resolve<INavigationService>();
            navService.Initialize(container);

            if (Device.RuntimePlatform == Device.iOS)
            {
                var startupPageInitializer = Container.Resolve<IStartupPageInitializer>();
                startupPageInitializer.InitializeAsync();
            }

            var toastService = container.Resolve<IToastsService>();
            // MainPage must already be a NavigationPage here, because any other page type makes
            // this cast throw.
            toastService.Initialize(((NavigationPage)MainPage).Navigation);
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (Device.RuntimePlatform != Device.iOS)
            {
                var startupPageInitializer = Container.Resolve<IStartupPageInitializer>();
                startupPageInitializer.InitializeAsync();
            }
        }

        private void SavePagesState()
        {
            var storage = Container.Resolve<IPagesStateStorage>();
            // Both SaveAppState and OnSleep call this, so page state is written each time either
            // one fires.
            Container.Resolve<IPageRestoreService>().SavePagesState(storage);
        }
    }
}

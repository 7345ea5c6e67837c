/*
 * Registers the Android intent handler in the shared dependency container, and exposes this
 * registrar through the Xamarin.Forms DependencyService attribute.
 */
using Common.Droid.ActivityLifecycle;
using Common.Droid.ActivityLifecycle.Interfaces;
using Common.Infrastructure.Interfaces;


[assembly: Xamarin.Forms.Dependency(typeof(Common.Droid.DependencyService.PlatformDependencyRegistrar))]

namespace Common.Droid.DependencyService
{
    class PlatformDependencyRegistrar : IPlatformDependencyRegistrar
    {
        public void Register(IDependencyContainer container)
        {
            container.Register<IIntentHandler, IntentHandler>();
        }
    }
}

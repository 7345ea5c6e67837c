using Common.Droid.ActivityLifecycle;
using Common.Droid.ActivityLifecycle.Interfaces;
using Common.Infrastructure.Interfaces;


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

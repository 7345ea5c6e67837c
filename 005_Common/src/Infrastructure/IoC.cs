/*
 * Holds the container assigned by DependencyContainer.Build; only this assembly can set it.
 */
using Autofac;

namespace Common.Infrastructure
{
    public static class IoC
    {
        public static IContainer Container { get; internal set; }
    }
}

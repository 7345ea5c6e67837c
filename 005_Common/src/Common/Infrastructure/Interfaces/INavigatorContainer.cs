/*
 * Maps navigation attribute types to INavigator types, generically or by Type, and resolves a
 * navigator for an attribute. Initialize gives it the dependency container.
 */
using System;
using Common.Attributes;

namespace Common.Infrastructure.Interfaces
{
    public interface INavigatorContainer
    {
        void Initialize(IDependencyContainer container);

        INavigator ResolveByAttribute<TNavigatorAttribute>() where TNavigatorAttribute : NavigationAttribute;

        void Register<TNavigatorAttribute, TNavigator>()
            where TNavigatorAttribute : NavigationAttribute
            where TNavigator : class, INavigator;

        void Register(Type navigationAttributeType, Type navigatorType);
    }
}

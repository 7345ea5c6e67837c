/*
 * Maps navigation attribute types to navigator types and resolves navigators through the
 * dependency container passed to Initialize. Initialize must be called before ResolveByAttribute
 * finds a registration, because _container is null until then.
 */
using System;
using System.Collections.Generic;
using Common.Attributes;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure
{
    public class NavigatorContainer : INavigatorContainer
    {
        private readonly Dictionary<Type, Type> _innerNavigatorRegistrationDictionary = new Dictionary<Type, Type>();
        private IDependencyContainer _container;

        public void Initialize(IDependencyContainer container)
        {
            _container = container;
        }

        public INavigator ResolveByAttribute<TNavigatorAttribute>()
            where TNavigatorAttribute : NavigationAttribute
        {
            // An unregistered attribute returns null instead of throwing.
            _innerNavigatorRegistrationDictionary.TryGetValue(typeof(TNavigatorAttribute), out var navigatorType);
            if (navigatorType == null)
            {
                return null;
            }

            return (INavigator)_container.Resolve(navigatorType);
        }

        public void Register<TNavigatorAttribute, TNavigator>()
                where TNavigatorAttribute : NavigationAttribute
                where TNavigator : class, INavigator
        {
            Type navigationType = typeof(TNavigatorAttribute);
            Type navigatorType = typeof(TNavigator);

            Register(navigationType, navigatorType);
        }

        public void Register(Type navigationAttributeType, Type navigatorType)
        {
            // Assigning through the indexer replaces any earlier mapping for the same attribute,
            // so the last registration wins.
            _innerNavigatorRegistrationDictionary[navigationAttributeType] = navigatorType;
        }
    }
}

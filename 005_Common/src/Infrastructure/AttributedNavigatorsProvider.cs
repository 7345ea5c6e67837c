/*
 * Finds every concrete, non-generic-definition type deriving from INavigator that carries a
 * NavigationAttribute, and returns each one as an (attribute type, navigator type) pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.Attributes;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure
{
    internal class AttributedNavigatorsProvider
    {
        internal static (Type NavigatorAttributeType, Type navigatorType)[] GetAttributedNavigatorRegistrations()
        {
            var registrationList = new List<(Type NavigatorAttributeType, Type navigatorType)>();

            var navigatorTypes = typeof(INavigator).GetAllDerivedTypes()
                                                   .Where(type => !type.IsAbstract && !type.IsGenericTypeDefinition);

            foreach (var navigatorType in navigatorTypes)
            {
                // Inherited attributes count here, and a type without a NavigationAttribute is
                // skipped. A type with more than one matching attribute makes this call throw
                // AmbiguousMatchException.
                var attributeValue = navigatorType.GetCustomAttribute<NavigationAttribute>(true);
                if (attributeValue != null)
                {
                    // The attribute's runtime type is stored, so a NavigationAttribute subclass
                    // becomes the key rather than the base class.
                    registrationList.Add((attributeValue.GetType(), navigatorType));
                }
            }

            var registrationArray = registrationList.ToArray();
            return registrationArray;
        }
    }
}

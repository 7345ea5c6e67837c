/*
 * Reflection helpers for reading and writing properties by name, testing types, looking up
 * attributes, walking base types and scanning loaded assemblies for types. Property access by name
 * stays silent: an unknown, unreadable or read-only name is ignored or yields null.
 * CallParentMethod runs a base class's non-public instance method through its function pointer
 * rather than through virtual dispatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.Services;

namespace Common.Infrastructure.Extensions
{
    public static class ReflectionExtensions
    {
        public static void SetProperty(this object element, string propertyName, object value)
        {
            if (element is null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            var prop = element.GetType().GetRuntimeProperty(propertyName);

            if (prop?.CanWrite ?? false)
            {
                prop.SetValue(element, value);
            }
        }

        public static object GetProperty(this object element, string propertyName)
        {
            if (element is null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            var prop = element.GetType().GetRuntimeProperty(propertyName);

            if (prop?.CanRead ?? false)
            {
                return prop.GetValue(element);
            }
            return null;
        }

        public static bool Implements(this Type type, Type interfaceType)
        {
            if (type is null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            if (interfaceType is null)
            {
                throw new ArgumentNullException(nameof(interfaceType));
            }

            // GetInterface matches by simple name without namespace, so generic interfaces go by
            // names such as "IList`1".
            return type.GetInterface(interfaceType.Name) != null;
        }

        public static bool HasCustomAttribute<TAttribute>(this Type type, bool inherit = true) where TAttribute : Attribute
        {
            if (type is null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // With inherit true, attributes declared on base classes also count.
            return type.IsDefined(typeof(TAttribute), inherit);
        }

        public static IEnumerable<TAttribute> GetCustomAttributesOfField<TAttribute>(this Type type, string fieldName)
            where TAttribute : Attribute
        {
            if (type is null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            var field = type.GetField(fieldName);
            // Returns null rather than an empty sequence when no public field has that name.
            return field?.GetCustomAttributes(typeof(TAttribute))?.Cast<TAttribute>();
        }

        /// <summary>
        /// Includes currentType itself when it is a class, and for an interface, every implementing
        /// class.
        /// </summary>
        public static IEnumerable<Type> GetAllDerivedTypes(this Type currentType) =>
	       GetAllTypes().Where(type => type.IsClass && currentType.IsAssignableFrom(type));

        /// <summary>
        /// IsSubclassOf excludes baseType itself and matches nothing when baseType is an interface.
        /// </summary>
        public static IEnumerable<Type> GetAllSubclasses(this Type baseType) => GetAllTypes().Where(t => t.IsSubclassOf(baseType));

        public static IEnumerable<Type> GetParents(this Type type)
        {
            if (type is null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // Yields the direct base first and ends with System.Object; for an interface or for
            // Object itself the sequence is empty.
            for (var iterationType = type; iterationType.BaseType != null; iterationType = iterationType.BaseType)
            {
                yield return iterationType.BaseType;
            }
        }

        public static void CallParentMethod(this object element, Type parentType, string methodName)
        {
            if (parentType is null)
            {
                throw new ArgumentNullException(nameof(parentType));
            }

            var parentMethod = parentType.GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic);

            if (parentMethod != null)
            {
                // Building an Action from the raw pointer binds element as the target, so the
                // parent's own body runs even when element's class overrides the method. The
                // method must take no parameters and return void.
                var ptr = parentMethod.MethodHandle.GetFunctionPointer();
                var inlineParentMethod = (Action)Activator.CreateInstance(typeof(Action), element, ptr);
                inlineParentMethod();
            }
        }

        private static IEnumerable<Type> GetAllTypes() => AppDomain.CurrentDomain.GetAssemblies()
            .Where(assembly => !assembly.IsDynamic)
            .SelectMany(assembly => assembly.GetTypes());
    }
}

/*
 * Clears a list held in a non-public instance field of a bindable object, found by name through
 * reflection. The lookup walks from the runtime type up through its base types, so fields declared
 * on a base class are found too. A missing field, or a value that is not an IList, leaves the
 * object untouched.
 */
using System;
using System.Collections;
using System.Reflection;
using Xamarin.Forms;

namespace Common.UI.Droid.Extensions
{
    public static class DisposeListExtension
    {
        public static void ClearListFieldInvocations(this BindableObject bindableObject, string fieldName)
        {
            if (bindableObject == null)
            {
                throw new ArgumentNullException(nameof(bindableObject));
            }

            var field = bindableObject.GetType().GetCustomField(fieldName);

            if (field == default)
            {
                return;
            }

            var value = field.GetValue(bindableObject) as IList;
            value?.Clear();
        }

        private static FieldInfo GetCustomField(this Type type, string fieldName)
        {
            FieldInfo field = null;
            while (type != null)
            {
                // Only non-public instance fields are searched, so a public field with that name
                // is not found.
                field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != default(FieldInfo))
                {
                    break;
                }
                // The loop ends once BaseType becomes null above object, and the method then
                // returns null.
                type = type.BaseType;
            }

            return field;
        }
    }
}

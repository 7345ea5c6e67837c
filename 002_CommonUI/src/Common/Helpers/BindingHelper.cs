/*
 * Shortens bindable property creation by taking the owner type and value type as type parameters.
 */
using Xamarin.Forms;

namespace Common.Helpers
{
    public static class BindingHelper
    {
        /// <summary>
        ///  A bindable property of <typeparamref name="TDeclarer"/> of type <typeparamref name="TProperty"/>.
        /// </summary>
        public static BindableProperty Create<TDeclarer, TProperty>(
            string propertyName,
            TProperty defaultValue = default,
            BindableProperty.BindingPropertyChangedDelegate propertyChanged = null,
            BindingMode defaultBindingMode = BindingMode.OneWay)
        {
            // For example, Create<MaskedTextInput, string>("Text") gives a string property owned
            // by MaskedTextInput, defaulting to null and binding one-way unless a mode is passed.
            return BindableProperty.Create(propertyName, typeof(TProperty), typeof(TDeclarer), defaultValue, defaultBindingMode, propertyChanged: propertyChanged);
        }
    }
}

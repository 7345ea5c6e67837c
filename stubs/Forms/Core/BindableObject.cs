// Stand-in for Xamarin.Forms: bindable objects, bindable properties and the binding engine
// (paths with dots and ".", modes, converters, Source, BindingContext inheritance).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode,
            ValidateValueDelegate validateValue, BindingPropertyChangedDelegate propertyChanged, BindingPropertyChangingDelegate propertyChanging,
            CoerceValueDelegate coerceValue, CreateDefaultValueDelegate defaultValueCreator)
        {
            PropertyName = propertyName;
            ReturnType = returnType;
            DeclaringType = declaringType;
            DefaultValue = defaultValue ?? (returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null ? Activator.CreateInstance(returnType) : null);
            DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode;
            ValidateValue = validateValue;
            PropertyChanged = propertyChanged;
            PropertyChanging = propertyChanging;
            CoerceValue = coerceValue;
            DefaultValueCreator = defaultValueCreator;
        }

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        /// <summary>
        /// Nothing in this stub sets IsReadOnly, so it stays false and SetValue has no read-only
        /// check. Xamarin.Forms makes read-only properties through CreateReadOnly and throws
        /// InvalidOperationException when SetValue is called on one.
        /// </summary>
        public bool IsReadOnly { get; private set; }
        internal ValidateValueDelegate ValidateValue { get; }
        internal BindingPropertyChangedDelegate PropertyChanged { get; }
        internal BindingPropertyChangingDelegate PropertyChanging { get; }
        internal CoerceValueDelegate CoerceValue { get; }
        internal CreateDefaultValueDelegate DefaultValueCreator { get; }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
            => new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue,
                propertyChanged, propertyChanging, coerceValue, defaultValueCreator);

        /// <summary>
        /// This stub drops the propertyChanging, coerceValue and defaultValueCreator parameters
        /// that Xamarin.Forms' CreateAttached also takes.
        /// </summary>
        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null)
            => Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged);

        /// <summary>Converts a value to the property's type; false when it cannot.</summary>
        internal bool TryConvert(ref object value)
        {
            if (value == null)
                return !ReturnType.IsValueType || Nullable.GetUnderlyingType(ReturnType) != null;
            var target = Nullable.GetUnderlyingType(ReturnType) ?? ReturnType;
            if (target.IsInstanceOfType(value))
                return true;
            try
            {
                var source = value;
                var implicitOp = target.GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .Concat(source.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
                    .FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == target
                        && m.GetParameters()[0].ParameterType.IsInstanceOfType(source));
                if (implicitOp != null)
                {
                    value = implicitOp.Invoke(null, new[] { value });
                    return true;
                }
                if (target.IsEnum && value is string s)
                {
                    value = Enum.Parse(target, s);
                    return true;
                }
                if (target == typeof(string))
                {
                    value = System.Convert.ToString(value, CultureInfo.CurrentCulture);
                    return true;
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                {
                    value = System.Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty =
            BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject), null,
                propertyChanged: (b, o, n) => b.OnBindingContextChanged());

        readonly Dictionary<BindableProperty, object> _values = new Dictionary<BindableProperty, object>();
        readonly Dictionary<BindableProperty, BindingExpression> _bindings = new Dictionary<BindableProperty, BindingExpression>();
        bool _bindingContextExplicit;

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set
            {
                _bindingContextExplicit = true;
                SetValue(BindingContextProperty, value);
            }
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));
            lock (_values)
            {
                if (_values.TryGetValue(property, out var value))
                    return value;
                if (property.DefaultValueCreator != null)
                {
                    value = property.DefaultValueCreator(this);
                    _values[property] = value;
                    return value;
                }
            }
            return property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, true);

        internal void SetValueFromBinding(BindableProperty property, object value) => SetValueCore(property, value, false);

        void SetValueCore(BindableProperty property, object value, bool pushToSource)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));
            if (!property.TryConvert(ref value))
            {
                if (!pushToSource)
                    return; // a binding that gives the wrong type is not applied, as in Xamarin.Forms
                throw new ArgumentException($"Value of type {value?.GetType()} can't be set on {property.PropertyName} ({property.ReturnType})");
            }
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}");
            if (property.CoerceValue != null)
                value = property.CoerceValue(this, value);

            var oldValue = GetValue(property);
            bool changed = !Equals(oldValue, value);
            if (changed)
            {
                property.PropertyChanging?.Invoke(this, oldValue, value);
                OnPropertyChanging(property.PropertyName);
            }
            lock (_values)
                _values[property] = value;
            if (!changed)
                return;
            OnPropertyChanged(property.PropertyName);
            property.PropertyChanged?.Invoke(this, oldValue, value);

            BindingExpression binding;
            lock (_bindings)
                _bindings.TryGetValue(property, out binding);
            if (pushToSource && binding != null)
                binding.UpdateSource(value);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null)
                throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null)
                throw new ArgumentNullException(nameof(binding));
            RemoveBinding(targetProperty);
            // The cast throws InvalidCastException for any BindingBase that is not a Binding.
            // Xamarin.Forms also accepts its other binding kinds, such as TypedBinding and
            // MultiBinding.
            var expression = new BindingExpression(this, targetProperty, (Binding)binding);
            lock (_bindings)
                _bindings[targetProperty] = expression;
            expression.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            BindingExpression expression;
            lock (_bindings)
            {
                if (!_bindings.TryGetValue(property, out expression))
                    return;
                _bindings.Remove(property);
            }
            expression.Detach();
        }

        /// <summary>
        /// This stub has no ClearValue, so once BindingContext has been set directly the object
        /// never inherits again. In Xamarin.Forms, clearing the value makes it inherit again.
        /// </summary>
        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable == null || bindable._bindingContextExplicit)
                return;
            bindable.SetValueCore(BindingContextProperty, value, false);
        }

        protected void ApplyBindings()
        {
            foreach (var expression in SnapshotBindings())
                expression.Apply();
        }

        internal BindingExpression[] SnapshotBindings()
        {
            lock (_bindings)
                return _bindings.Values.ToArray();
        }

        protected virtual void OnBindingContextChanged()
        {
            foreach (var expression in SnapshotBindings())
                if (expression.Binding.Source == null)
                    expression.Apply();
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
            => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public Binding()
        {
        }

        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
            object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
    }

    /// <summary>One applied binding: follows the source path, listens to each level and pushes values both ways.</summary>
    internal sealed class BindingExpression
    {
        readonly WeakReference<BindableObject> _target;
        readonly BindableProperty _property;
        readonly List<(INotifyPropertyChanged obj, PropertyChangedEventHandler handler)> _listeners =
            new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        readonly string[] _parts;
        bool _updating;

        public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
        {
            _target = new WeakReference<BindableObject>(target);
            _property = property;
            Binding = binding;
            var path = (binding.Path ?? ".").Trim();
            // Only dotted member names are split. An indexer step such as Items[0] is looked up as
            // a member with that literal name and is not found, whereas Xamarin.Forms paths
            // support indexers.
            _parts = path == "." || path.Length == 0 ? new string[0] : path.Split('.');
        }

        public Binding Binding { get; }

        BindingMode Mode => Binding.Mode == BindingMode.Default ? _property.DefaultBindingMode : Binding.Mode;

        public void Apply()
        {
            if (!_target.TryGetTarget(out var target))
                return;
            Detach();
            var source = Binding.Source ?? target.BindingContext;
            var mode = Mode;
            // Listen to every level of the path.
            var current = source;
            for (int i = 0; i < _parts.Length && current != null; i++)
            {
                if (current is INotifyPropertyChanged npc)
                {
                    var name = _parts[i];
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                            OnSourceChanged();
                    };
                    npc.PropertyChanged += handler;
                    lock (_listeners)
                        _listeners.Add((npc, handler));
                }
                current = i < _parts.Length - 1 ? ReadMember(current, _parts[i], out _) : current;
            }

            if (mode == BindingMode.OneWayToSource)
            {
                UpdateSource(target.GetValue(_property));
                return;
            }
            PushToTarget(target, source);
        }

        void OnSourceChanged()
        {
            if (_updating)
                return;
            // A change at any level re-subscribes the levels below it.
            Apply();
        }

        void PushToTarget(BindableObject target, object source)
        {
            if (source == null && Binding.Source == null && target.BindingContext == null)
            {
                SetTarget(target, _property.DefaultValue);
                return;
            }
            object value = source;
            bool found = true;
            foreach (var part in _parts)
            {
                if (value == null)
                {
                    found = false;
                    break;
                }
                value = ReadMember(value, part, out found);
                if (!found)
                    break;
            }
            if (!found)
                value = Binding.FallbackValue ?? _property.DefaultValue;
            if (Binding.Converter != null)
            {
                try
                {
                    value = Binding.Converter.Convert(value, _property.ReturnType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine($"Binding: converter failed on {Binding.Path}: {ex.Message}");
                    return;
                }
            }
            if (value == null && Binding.TargetNullValue != null)
                value = Binding.TargetNullValue;
            if (Binding.StringFormat != null && value != null)
                value = string.Format(CultureInfo.CurrentCulture, Binding.StringFormat, value);
            SetTarget(target, value);
        }

        void SetTarget(BindableObject target, object value)
        {
            _updating = true;
            try
            {
                target.SetValueFromBinding(_property, value);
            }
            finally
            {
                _updating = false;
            }
        }

        public void UpdateSource(object value)
        {
            if (_updating)
                return;
            var mode = Mode;
            if (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource)
                return;
            if (!_target.TryGetTarget(out var target) || _parts.Length == 0)
                return;
            object owner = Binding.Source ?? target.BindingContext;
            for (int i = 0; i < _parts.Length - 1 && owner != null; i++)
                owner = ReadMember(owner, _parts[i], out _);
            if (owner == null)
                return;
            var prop = owner.GetType().GetProperty(_parts[_parts.Length - 1], BindingFlags.Public | BindingFlags.Instance);
            if (prop == null || !prop.CanWrite || prop.SetMethod?.IsPublic != true)
                return;
            if (Binding.Converter != null)
                value = Binding.Converter.ConvertBack(value, prop.PropertyType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
            if (value != null && !prop.PropertyType.IsInstanceOfType(value))
            {
                try
                {
                    var type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                    value = type.IsEnum ? Enum.ToObject(type, value) : System.Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
                }
                catch (Exception)
                {
                    return;
                }
            }
            _updating = true;
            try
            {
                prop.SetValue(owner, value);
            }
            finally
            {
                _updating = false;
            }
        }

        static object ReadMember(object obj, string name, out bool found)
        {
            found = false;
            if (obj == null)
                return null;
            var type = obj.GetType();
            var prop = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.Name == name && p.GetIndexParameters().Length == 0)
                .OrderBy(p => p.DeclaringType == type ? 0 : 1).FirstOrDefault();
            if (prop != null && prop.GetMethod != null)
            {
                found = true;
                return prop.GetValue(obj);
            }
            // Public fields are read here too. Xamarin.Forms binds only to properties, so a path
            // naming a field resolves in this stub but not in the real engine.
            var field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
            {
                found = true;
                return field.GetValue(obj);
            }
            return null;
        }

        public void Detach()
        {
            lock (_listeners)
            {
                foreach (var (obj, handler) in _listeners)
                    obj.PropertyChanged -= handler;
                _listeners.Clear();
            }
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path,
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
            => self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
    }
}

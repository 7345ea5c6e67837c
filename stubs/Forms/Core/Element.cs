// Stand-in for Xamarin.Forms: the element tree (Parent, logical children, BindingContext inheritance),
// visual elements and views. Sizes are only stored; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
    public interface IElementController
    {
        void SetValueFromRenderer(BindableProperty property, object value);
    }

    public interface IAnimatable
    {
        void BatchBegin();
        void BatchCommit();
    }

    public abstract class Element : BindableObject, IElementController
    {
        public static readonly BindableProperty AutomationIdProperty =
            BindableProperty.Create(nameof(AutomationId), typeof(string), typeof(Element));

        Element _parent;
        readonly List<Element> _logicalChildren = new List<Element>();

        public string AutomationId
        {
            get => (string)GetValue(AutomationIdProperty);
            set => SetValue(AutomationIdProperty, value);
        }

        public Element Parent
        {
            get => _parent;
            set
            {
                if (_parent == value)
                    return;
                _parent = value;
                if (value != null)
                    SetInheritedBindingContext(this, value.BindingContext);
                OnParentSet();
                OnPropertyChanged(nameof(Parent));
            }
        }

        /// <summary>
        /// This is a plain list: adding an effect neither sets its Element nor attaches it.
        /// Xamarin.Forms attaches each added effect to the element.
        /// </summary>
        public IList<Effect> Effects { get; } = new List<Effect>();

        /// <summary>The children that take this element's BindingContext.</summary>
        public IReadOnlyList<Element> LogicalChildren
        {
            get
            {
                lock (_logicalChildren)
                    return _logicalChildren.ToArray();
            }
        }

        protected virtual void OnParentSet()
        {
        }

        protected virtual void OnChildAdded(Element child)
        {
        }

        protected virtual void OnChildRemoved(Element child)
        {
        }

        internal void AddLogicalChild(Element child)
        {
            if (child == null)
                return;
            lock (_logicalChildren)
                if (!_logicalChildren.Contains(child))
                    _logicalChildren.Add(child);
            child.Parent = this;
            SetInheritedBindingContext(child, BindingContext);
            OnChildAdded(child);
        }

        internal void RemoveLogicalChild(Element child)
        {
            if (child == null)
                return;
            bool removed;
            lock (_logicalChildren)
                removed = _logicalChildren.Remove(child);
            if (!removed)
                return;
            if (child.Parent == this)
                child.Parent = null;
            OnChildRemoved(child);
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in LogicalChildren)
                SetInheritedBindingContext(child, BindingContext);
            base.OnBindingContextChanged();
        }

        public void SetValueFromRenderer(BindableProperty property, object value) => SetValue(property, value);
    }

    public abstract class NavigableElement : Element
    {
        public static readonly BindableProperty StyleProperty =
            BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement));

        INavigation _navigation;

        public INavigation Navigation
        {
            get => _navigation ?? (Parent as NavigableElement)?.Navigation;
            internal set => _navigation = value;
        }

        public Style Style
        {
            get => (Style)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }
    }

    /// <summary>Xamarin.Forms' Style; the app styles views with its own style objects, so this one only exists.</summary>
    public sealed class Style
    {
        public Style(Type targetType)
        {
            TargetType = targetType;
        }

        public Type TargetType { get; }
    }

    public class VisualElement : NavigableElement, IAnimatable
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        /// <summary>
        /// There is no coercion here, so any double is kept. Xamarin.Forms clamps Opacity to the
        /// range 0 to 1.
        /// </summary>
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty XProperty = BindableProperty.Create(nameof(X), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty YProperty = BindableProperty.Create(nameof(Y), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.Create(nameof(Scale), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty TranslationXProperty = BindableProperty.Create(nameof(TranslationX), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty TranslationYProperty = BindableProperty.Create(nameof(TranslationY), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty RotationProperty = BindableProperty.Create(nameof(Rotation), typeof(double), typeof(VisualElement), 0d);
        public static readonly BindableProperty AnchorXProperty = BindableProperty.Create(nameof(AnchorX), typeof(double), typeof(VisualElement), .5d);
        public static readonly BindableProperty AnchorYProperty = BindableProperty.Create(nameof(AnchorY), typeof(double), typeof(VisualElement), .5d);

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public double Width => (double)GetValue(WidthProperty);
        public double Height => (double)GetValue(HeightProperty);
        public double X => (double)GetValue(XProperty);
        public double Y => (double)GetValue(YProperty);
        public Rectangle Bounds => new Rectangle(X, Y, Width, Height);
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double AnchorX { get => (double)GetValue(AnchorXProperty); set => SetValue(AnchorXProperty, value); }
        public double AnchorY { get => (double)GetValue(AnchorYProperty); set => SetValue(AnchorYProperty, value); }

        IList<Behavior> _behaviors;

        public IList<Behavior> Behaviors
        {
            get
            {
                if (_behaviors == null)
                {
                    var behaviors = new ObservableCollection<Behavior>();
                    behaviors.CollectionChanged += (s, e) =>
                    {
                        if (e.NewItems != null)
                            foreach (Behavior behavior in e.NewItems)
                                behavior.AttachTo(this);
                        // ObservableCollection.Clear raises Reset with no OldItems, so cleared
                        // behaviors are not detached here. Xamarin.Forms detaches each one.
                        if (e.OldItems != null)
                            foreach (Behavior behavior in e.OldItems)
                                behavior.DetachFrom(this);
                    };
                    _behaviors = behaviors;
                }
                return _behaviors;
            }
        }

        public event EventHandler SizeChanged;
        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;

        public bool Focus()
        {
            // This stub always succeeds and raises Focused, even when the element is already
            // focused. Xamarin.Forms asks the platform through FocusChangeRequested and returns
            // false when nothing handles the request.
            SetValue(IsFocusedProperty, true);
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        public void Unfocus()
        {
            SetValue(IsFocusedProperty, false);
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        public virtual SizeRequest Measure(double widthConstraint, double heightConstraint, MeasureFlags flags = MeasureFlags.None)
        {
            // Constraints, flags, Margin and content are all ignored: a WidthRequest of -1 gives
            // width 0, one of 40 gives 40, and request and minimum are the same size.
            // Xamarin.Forms measures through the view's OnMeasure.
            var size = new Size(Math.Max(WidthRequest, 0), Math.Max(HeightRequest, 0));
            return new SizeRequest(size, size);
        }

        public void Layout(Rectangle bounds)
        {
            SetValue(XProperty, bounds.X);
            SetValue(YProperty, bounds.Y);
            bool sizeChanged = bounds.Width != Width || bounds.Height != Height;
            SetValue(WidthProperty, bounds.Width);
            SetValue(HeightProperty, bounds.Height);
            if (sizeChanged)
            {
                OnSizeAllocated(bounds.Width, bounds.Height);
                SizeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected virtual void OnSizeAllocated(double width, double height)
        {
        }

        /// <summary>
        /// BatchBegin and BatchCommit do nothing here. In Xamarin.Forms they open and close a batch
        /// of property changes.
        /// </summary>
        public void BatchBegin()
        {
        }

        public void BatchCommit()
        {
        }

        public class FocusRequestArgs : EventArgs
        {
            public bool Focus { get; set; }
            public bool Result { get; set; }
        }
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement;
            IsFocused = isFocused;
        }

        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));

        public View()
        {
            var gestures = new ObservableCollection<IGestureRecognizer>();
            gestures.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (var item in e.NewItems.OfType<Element>())
                        AddLogicalChild(item);
                if (e.OldItems != null)
                    foreach (var item in e.OldItems.OfType<Element>())
                        RemoveLogicalChild(item);
            };
            GestureRecognizers = gestures;
        }

        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers { get; }
    }

    public abstract class Behavior : BindableObject
    {
        internal void AttachTo(BindableObject bindable) => OnAttachedTo(bindable);

        internal void DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);

        protected virtual void OnAttachedTo(BindableObject bindable)
        {
        }

        protected virtual void OnDetachingFrom(BindableObject bindable)
        {
        }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected override void OnAttachedTo(BindableObject bindable) => OnAttachedTo((T)bindable);

        protected override void OnDetachingFrom(BindableObject bindable) => OnDetachingFrom((T)bindable);

        protected virtual void OnAttachedTo(T bindable)
        {
        }

        protected virtual void OnDetachingFrom(T bindable)
        {
        }
    }

    public abstract class Effect
    {
        public string ResolveId { get; internal set; }
        public Element Element { get; internal set; }

        /// <summary>Never null: an unknown effect resolves to an effect that does nothing.</summary>
        public static Effect Resolve(string name)
        {
            var type = Internals.Registrar.GetEffectType(name);
            var effect = type != null ? (Effect)Activator.CreateInstance(type) : new NullEffect();
            effect.ResolveId = name;
            return effect;
        }

        sealed class NullEffect : Effect
        {
        }
    }

    public class RoutingEffect : Effect
    {
        /// <summary>
        /// Only the id is stored. Xamarin.Forms' RoutingEffect resolves the platform effect
        /// registered under that id.
        /// </summary>
        protected RoutingEffect(string effectId)
        {
            ResolveId = effectId;
        }
    }
}

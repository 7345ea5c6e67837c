// Stand-in for Xamarin.Forms: layouts and containers. Children, positions and constraints are kept;
// no layout pass is computed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xamarin.Forms.PlatformConfiguration;

namespace Xamarin.Forms
{
    public interface ILayout
    {
        event EventHandler LayoutChanged;
    }

    public abstract class Layout : View, ILayout
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);
        public static readonly BindableProperty CascadeInputTransparentProperty = BindableProperty.Create(nameof(CascadeInputTransparent), typeof(bool), typeof(Layout), true);

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
        public bool CascadeInputTransparent { get => (bool)GetValue(CascadeInputTransparentProperty); set => SetValue(CascadeInputTransparentProperty, value); }

        /// <summary>The child views in drawing order.</summary>
        public IReadOnlyList<Element> Children => InternalChildren.ToArray();

        /// <summary>
        /// Layout.Children copies this sequence into a new array on every read, so a list taken
        /// from it does not see later adds or removes, unlike the live read-only view that
        /// Xamarin.Forms returns.
        /// </summary>
        internal virtual IEnumerable<Element> InternalChildren => Enumerable.Empty<Element>();

        public event EventHandler LayoutChanged;

        public void ForceLayout() => LayoutChanged?.Invoke(this, EventArgs.Empty);

        public void RaiseChild(View view) => OnReorder(view, true);

        public void LowerChild(View view) => OnReorder(view, false);

        internal virtual void OnReorder(View view, bool toTop)
        {
        }

        protected virtual void LayoutChildren(double x, double y, double width, double height)
        {
        }

        protected virtual void InvalidateLayout()
        {
        }

        protected virtual void OnChildMeasureInvalidated()
        {
        }

        protected void UpdateChildrenLayout()
        {
        }
    }

    public abstract class Layout<T> : Layout where T : View
    {
        readonly ObservableCollection<T> _children = new ObservableCollection<T>();

        protected Layout()
        {
            _children.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    foreach (var child in LogicalChildren.OfType<T>().Where(c => !_children.Contains(c)).ToList())
                    {
                        RemoveLogicalChild(child);
                        OnRemoved(child);
                    }
                    return;
                }
                if (e.OldItems != null)
                    foreach (T child in e.OldItems)
                    {
                        RemoveLogicalChild(child);
                        OnRemoved(child);
                    }
                if (e.NewItems != null)
                    foreach (T child in e.NewItems)
                    {
                        AddLogicalChild(child);
                        OnAdded(child);
                    }
            };
        }

        public new IList<T> Children => _children;

        internal override IEnumerable<Element> InternalChildren => _children.ToArray();

        internal override void OnReorder(View view, bool toTop)
        {
            if (view is T child && _children.Contains(child))
            {
                int from = _children.IndexOf(child);
                _children.Move(from, toTop ? _children.Count - 1 : 0);
            }
        }

        protected virtual void OnAdded(T view)
        {
        }

        protected virtual void OnRemoved(T view)
        {
        }
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d);

        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    }

    public sealed class RowDefinition : BindableObject
    {
        public static readonly BindableProperty HeightProperty = BindableProperty.Create(nameof(Height), typeof(GridLength), typeof(RowDefinition), GridLength.Star);

        public RowDefinition()
        {
        }

        public RowDefinition(GridLength height)
        {
            Height = height;
        }

        public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
    }

    public sealed class ColumnDefinition : BindableObject
    {
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(GridLength), typeof(ColumnDefinition), GridLength.Star);

        public ColumnDefinition()
        {
        }

        public ColumnDefinition(GridLength width)
        {
            Width = width;
        }

        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
    }

    public class DefinitionCollection<T> : IList<T> where T : BindableObject
    {
        readonly List<T> _items = new List<T>();

        public T this[int index] { get => _items[index]; set => _items[index] = value; }
        public int Count => _items.Count;
        public bool IsReadOnly => false;
        public void Add(T item) => _items.Add(item);
        public void Clear() => _items.Clear();
        public bool Contains(T item) => _items.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
        public int IndexOf(T item) => _items.IndexOf(item);
        public void Insert(int index, T item) => _items.Insert(index, item);
        public bool Remove(T item) => _items.Remove(item);
        public void RemoveAt(int index) => _items.RemoveAt(index);
    }

    public sealed class RowDefinitionCollection : DefinitionCollection<RowDefinition>
    {
    }

    public sealed class ColumnDefinitionCollection : DefinitionCollection<ColumnDefinition>
    {
    }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6d);

        readonly GridChildren _gridChildren;

        public Grid()
        {
            _gridChildren = new GridChildren(this);
        }

        /// <summary>
        /// These Children keep insertion order, but the base Layout.Children of a Grid comes from
        /// the InternalChildren override below, sorted by Row, then Column, then insertion. In
        /// Xamarin.Forms both show insertion order. RaiseChild and LowerChild therefore change the
        /// order only among children in the same cell.
        /// </summary>
        public new IGridList<View> Children => _gridChildren;
        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }
        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();

        public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
        public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
        public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);

        public interface IGridList<T> : IList<T> where T : View
        {
            void Add(View view, int left, int top);
            void Add(View view, int left, int right, int top, int bottom);
            void AddHorizontal(IEnumerable<View> views);
            void AddHorizontal(View view);
            void AddVertical(IEnumerable<View> views);
            void AddVertical(View view);
        }

        /// <summary>Grid children in row, then column order (the order a reader meets them).</summary>
        internal override IEnumerable<Element> InternalChildren
            => base.InternalChildren.Cast<View>().Select((v, i) => (v, i)).OrderBy(t => GetRow(t.v)).ThenBy(t => GetColumn(t.v)).ThenBy(t => t.i).Select(t => (Element)t.v);

        sealed class GridChildren : IGridList<View>
        {
            readonly Grid _grid;

            public GridChildren(Grid grid)
            {
                _grid = grid;
            }

            IList<View> Inner => ((Layout<View>)_grid).Children;

            public View this[int index] { get => Inner[index]; set => Inner[index] = value; }
            public int Count => Inner.Count;
            public bool IsReadOnly => false;
            public void Add(View item) => Inner.Add(item);

            /// <summary>
            /// A negative left or top is stored as given, whereas Xamarin.Forms throws
            /// ArgumentOutOfRangeException for it.
            /// </summary>
            public void Add(View view, int left, int top)
            {
                SetRow(view, top);
                SetColumn(view, left);
                Inner.Add(view);
            }

            public void Add(View view, int left, int right, int top, int bottom)
            {
                SetRow(view, top);
                SetColumn(view, left);
                // A span below 1 becomes 1 here, so for left 2 and right 2 the ColumnSpan is
                // Math.Max(1, 0) = 1. Xamarin.Forms throws ArgumentOutOfRangeException when right
                // is not above left or bottom is not above top.
                SetRowSpan(view, Math.Max(1, bottom - top));
                SetColumnSpan(view, Math.Max(1, right - left));
                Inner.Add(view);
            }

            public void AddHorizontal(IEnumerable<View> views)
            {
                foreach (var view in views)
                    AddHorizontal(view);
            }

            /// <summary>
            /// The new column is one past the highest Column of any child, with spans ignored and
            /// the row left at 0, so after a child at column 1 with ColumnSpan 2 the next goes to
            /// column 2. Xamarin.Forms adds each span to the column, giving 3, and stretches the
            /// view over all rows in use.
            /// </summary>
            public void AddHorizontal(View view) => Add(view, Inner.Count == 0 ? 0 : Inner.Max(GetColumn) + 1, 0);

            public void AddVertical(IEnumerable<View> views)
            {
                foreach (var view in views)
                    AddVertical(view);
            }

            /// <summary>
            /// AddVertical mirrors this by row: one past the highest Row, with spans ignored and
            /// the column set to 0.
            /// </summary>
            public void AddVertical(View view) => Add(view, 0, Inner.Count == 0 ? 0 : Inner.Max(GetRow) + 1);

            public void Clear() => Inner.Clear();
            public bool Contains(View item) => Inner.Contains(item);
            public void CopyTo(View[] array, int arrayIndex) => Inner.CopyTo(array, arrayIndex);
            public IEnumerator<View> GetEnumerator() => Inner.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => Inner.GetEnumerator();
            public int IndexOf(View item) => Inner.IndexOf(item);
            public void Insert(int index, View item) => Inner.Insert(index, item);
            public bool Remove(View item) => Inner.Remove(item);
            public void RemoveAt(int index) => Inner.RemoveAt(index);
        }
    }

    /// <summary>A stored layout constraint; it is not evaluated.</summary>
    public sealed class Constraint
    {
        internal Func<RelativeLayout, double> Measure { get; private set; }

        public static Constraint Constant(double size) => new Constraint { Measure = p => size };
        public static Constraint RelativeToParent(Func<RelativeLayout, double> measure) => new Constraint { Measure = measure };
        public static Constraint RelativeToView(View view, Func<RelativeLayout, View, double> measure) => new Constraint { Measure = p => measure(p, view) };
        public static Constraint FromExpression(Expression<Func<double>> expression) => new Constraint { Measure = p => expression.Compile()() };
    }

    public sealed class BoundsConstraint
    {
        internal Expression<Func<Rectangle>> Expression { get; private set; }

        /// <summary>
        /// The parents argument is ignored here, whereas Xamarin.Forms keeps the views that the
        /// bounds depend on.
        /// </summary>
        public static BoundsConstraint FromExpression(Expression<Func<Rectangle>> expression, IEnumerable<View> parents = null)
            => new BoundsConstraint { Expression = expression };
    }

    public class RelativeLayout : Layout<View>
    {
        public static readonly BindableProperty XConstraintProperty = BindableProperty.CreateAttached("XConstraint", typeof(Constraint), typeof(RelativeLayout));
        public static readonly BindableProperty YConstraintProperty = BindableProperty.CreateAttached("YConstraint", typeof(Constraint), typeof(RelativeLayout));
        public static readonly BindableProperty WidthConstraintProperty = BindableProperty.CreateAttached("WidthConstraint", typeof(Constraint), typeof(RelativeLayout));
        public static readonly BindableProperty HeightConstraintProperty = BindableProperty.CreateAttached("HeightConstraint", typeof(Constraint), typeof(RelativeLayout));
        public static readonly BindableProperty BoundsConstraintProperty = BindableProperty.CreateAttached("BoundsConstraint", typeof(BoundsConstraint), typeof(RelativeLayout));

        readonly RelativeChildren _relativeChildren;

        public RelativeLayout()
        {
            _relativeChildren = new RelativeChildren(this);
        }

        public new IRelativeList<View> Children => _relativeChildren;

        public static void SetBoundsConstraint(BindableObject bindable, BoundsConstraint value) => bindable.SetValue(BoundsConstraintProperty, value);
        public static void SetXConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(XConstraintProperty, value);
        public static void SetYConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(YConstraintProperty, value);
        public static void SetWidthConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(WidthConstraintProperty, value);
        public static void SetHeightConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(HeightConstraintProperty, value);

        public interface IRelativeList<T> : IList<T> where T : View
        {
            void Add(T view, Expression<Func<Rectangle>> bounds);
            void Add(T view, Expression<Func<double>> x = null, Expression<Func<double>> y = null, Expression<Func<double>> width = null, Expression<Func<double>> height = null);
            void Add(T view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null);
        }

        sealed class RelativeChildren : IRelativeList<View>
        {
            readonly RelativeLayout _layout;

            public RelativeChildren(RelativeLayout layout)
            {
                _layout = layout;
            }

            IList<View> Inner => ((Layout<View>)_layout).Children;

            public void Add(View view, Expression<Func<Rectangle>> bounds)
            {
                SetBoundsConstraint(view, BoundsConstraint.FromExpression(bounds));
                Inner.Add(view);
            }

            public void Add(View view, Expression<Func<double>> x = null, Expression<Func<double>> y = null, Expression<Func<double>> width = null, Expression<Func<double>> height = null)
                => Add(view, x == null ? null : Constraint.FromExpression(x), y == null ? null : Constraint.FromExpression(y),
                    width == null ? null : Constraint.FromExpression(width), height == null ? null : Constraint.FromExpression(height));

            public void Add(View view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null)
            {
                SetXConstraint(view, xConstraint);
                SetYConstraint(view, yConstraint);
                SetWidthConstraint(view, widthConstraint);
                SetHeightConstraint(view, heightConstraint);
                Inner.Add(view);
            }

            public View this[int index] { get => Inner[index]; set => Inner[index] = value; }
            public int Count => Inner.Count;
            public bool IsReadOnly => false;
            public void Add(View item) => Inner.Add(item);
            public void Clear() => Inner.Clear();
            public bool Contains(View item) => Inner.Contains(item);
            public void CopyTo(View[] array, int arrayIndex) => Inner.CopyTo(array, arrayIndex);
            public IEnumerator<View> GetEnumerator() => Inner.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => Inner.GetEnumerator();
            public int IndexOf(View item) => Inner.IndexOf(item);
            public void Insert(int index, View item) => Inner.Insert(index, item);
            public bool Remove(View item) => Inner.Remove(item);
            public void RemoveAt(int index) => Inner.RemoveAt(index);
        }
    }

    [Flags]
    public enum AbsoluteLayoutFlags { None = 0, XProportional = 1, YProportional = 2, WidthProportional = 4, HeightProportional = 8, PositionProportional = 3, SizeProportional = 12, All = -1 }

    public class AbsoluteLayout : Layout<View>
    {
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, AutoSize, AutoSize));
        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);

        public static double AutoSize => -1;

        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);
        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);
    }

    public class TemplatedView : Layout
    {
    }

    public class ContentView : TemplatedView
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView),
            propertyChanged: (b, o, n) =>
            {
                var view = (ContentView)b;
                view.RemoveLogicalChild(o as Element);
                view.AddLogicalChild(n as Element);
            });

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        internal override IEnumerable<Element> InternalChildren => Content == null ? Enumerable.Empty<Element>() : new Element[] { Content };
    }

    public class Frame : ContentView, IElementConfiguration<Frame>
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame), Color.Default);
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);

        public Frame()
        {
            Padding = 20;
        }

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }

        /// <summary>
        /// A new configuration object is made on every call, whereas Xamarin.Forms hands back one
        /// cached per platform. The object only holds the Frame, so Android setters still store
        /// their values on the Frame itself.
        /// </summary>
        public PlatformConfiguration.IPlatformElementConfiguration<T, Frame> On<T>() where T : PlatformConfiguration.IConfigPlatform
            => new PlatformConfiguration.PlatformElementConfiguration<T, Frame>(this);
    }

    public class ScrolledEventArgs : EventArgs
    {
        public ScrolledEventArgs(double x, double y)
        {
            ScrollX = x;
            ScrollY = y;
        }

        public double ScrollX { get; }
        public double ScrollY { get; }
    }

    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView),
            propertyChanged: (b, o, n) =>
            {
                var view = (ScrollView)b;
                view.RemoveLogicalChild(o as Element);
                view.AddLogicalChild(n as Element);
            });
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);
        public static readonly BindableProperty ScrollXProperty = BindableProperty.Create(nameof(ScrollX), typeof(double), typeof(ScrollView), 0d);
        public static readonly BindableProperty ScrollYProperty = BindableProperty.Create(nameof(ScrollY), typeof(double), typeof(ScrollView), 0d);
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.Create(nameof(VerticalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.Create(nameof(HorizontalScrollBarVisibility), typeof(ScrollBarVisibility), typeof(ScrollView), ScrollBarVisibility.Default);

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double ScrollX => (double)GetValue(ScrollXProperty);
        public double ScrollY => (double)GetValue(ScrollYProperty);
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }

        internal override IEnumerable<Element> InternalChildren => Content == null ? Enumerable.Empty<Element>() : new Element[] { Content };

        public event EventHandler<ScrolledEventArgs> Scrolled;

        /// <summary>
        /// ScrollX and ScrollY take x and y at once without being limited to the content size,
        /// Scrolled fires before returning, animated is ignored, and the task is already complete.
        /// In Xamarin.Forms the platform performs the scroll, reports the position and completes
        /// the task when the scroll ends.
        /// </summary>
        public Task ScrollToAsync(double x, double y, bool animated)
        {
            SetValue(ScrollXProperty, x);
            SetValue(ScrollYProperty, y);
            Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
            return Task.CompletedTask;
        }

        /// <summary>
        /// This overload does nothing: ScrollX and ScrollY stay as they are and Scrolled is not
        /// raised, whereas Xamarin.Forms scrolls to bring the element into view.
        /// </summary>
        public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated) => Task.CompletedTask;
    }
}

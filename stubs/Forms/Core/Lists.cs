// Stand-in for Xamarin.Forms: cells, templates and ListView (items, grouping, taps, pull to refresh).
// Rows are made from the templates once per item and kept while the item stays in the list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class ElementTemplate
    {
        readonly Func<object> _loadTemplate;

        internal ElementTemplate()
        {
        }

        internal ElementTemplate(Type type) : this(() => Activator.CreateInstance(type))
        {
        }

        internal ElementTemplate(Func<object> loadTemplate)
        {
            _loadTemplate = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate));
        }

        /// <summary>
        /// A template built with no loader returns null here, while Xamarin.Forms throws
        /// InvalidOperationException. This stub also does not apply the template's Values and
        /// Bindings to the created content. Only ListView.GetCell applies them, to the cell it
        /// builds.
        /// </summary>
        public object CreateContent()
        {
            if (this is DataTemplateSelector)
                throw new InvalidOperationException("Cannot call CreateContent directly on a DataTemplateSelector");
            return _loadTemplate?.Invoke();
        }
    }

    public class DataTemplate : ElementTemplate
    {
        public DataTemplate()
        {
        }

        public DataTemplate(Type type) : base(type)
        {
        }

        public DataTemplate(Func<object> loadTemplate) : base(loadTemplate)
        {
        }

        public IDictionary<BindableProperty, BindingBase> Bindings { get; } = new Dictionary<BindableProperty, BindingBase>();
        public IDictionary<BindableProperty, object> Values { get; } = new Dictionary<BindableProperty, object>();

        public void SetBinding(BindableProperty property, BindingBase binding) => Bindings[property] = binding;

        public void SetValue(BindableProperty property, object value) => Values[property] = value;
    }

    public abstract class DataTemplateSelector : DataTemplate
    {
        public DataTemplate SelectTemplate(object item, BindableObject container)
        {
            var template = OnSelectTemplate(item, container);
            if (template is DataTemplateSelector)
                throw new NotSupportedException("DataTemplateSelector.OnSelectTemplate must not return another DataTemplateSelector");
            return template;
        }

        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    public class MenuItem : Element
    {
        public string Text { get; set; }
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public event EventHandler Clicked;
        internal void Activate() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public abstract class Cell : Element
    {
        public const int DefaultCellHeight = 40;
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(Cell), true);

        double _height = -1;

        public double Height
        {
            get => _height;
            set
            {
                _height = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This stub ignores the parent ListView's RowHeight and HasUnevenRows, which Xamarin.Forms
        /// uses for a cell inside a list or table. Here the result is Height when it is positive
        /// and 40 otherwise, so a Height of 0 gives 40.
        /// </summary>
        public double RenderHeight => Height > 0 ? Height : DefaultCellHeight;
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }

        public event EventHandler Tapped;
        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        protected virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);

        protected virtual void OnAppearing() => Appearing?.Invoke(this, EventArgs.Empty);

        protected virtual void OnDisappearing() => Disappearing?.Invoke(this, EventArgs.Empty);

        internal void SendTapped() => OnTapped();

        internal void SendAppearing() => OnAppearing();
    }

    public class ViewCell : Cell
    {
        View _view;

        public View View
        {
            get => _view;
            set
            {
                if (_view == value)
                    return;
                RemoveLogicalChild(_view);
                _view = value;
                AddLogicalChild(value);
                OnPropertyChanged();
            }
        }
    }

    public class TextCell : Cell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextCell));
        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(TextCell));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TextCell));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Detail { get => (string)GetValue(DetailProperty); set => SetValue(DetailProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item) : this(group, item, -1)
        {
        }

        public ItemTappedEventArgs(object group, object item, int itemIndex)
        {
            Group = group;
            Item = item;
            ItemIndex = itemIndex;
        }

        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex)
        {
            SelectedItem = selectedItem;
            SelectedItemIndex = selectedItemIndex;
        }

        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public class ItemVisibilityEventArgs : EventArgs
    {
        public ItemVisibilityEventArgs(object item, int itemIndex)
        {
            Item = item;
            ItemIndex = itemIndex;
        }

        public object Item { get; }
        public int ItemIndex { get; }
    }

    public interface ITemplatedItemsListScrollToRequestedEventArgs
    {
        object Group { get; }
        object Item { get; }
    }

    public class ScrollToRequestedEventArgs : EventArgs, ITemplatedItemsListScrollToRequestedEventArgs
    {
        internal ScrollToRequestedEventArgs(object item, object group, ScrollToPosition position, bool shouldAnimate)
        {
            Item = item;
            Group = group;
            Position = position;
            ShouldAnimate = shouldAnimate;
        }

        public object Item { get; }
        public object Group { get; }
        public ScrollToPosition Position { get; }
        public bool ShouldAnimate { get; }
        public double ScrollX { get; }
        public double ScrollY { get; }
        public Element Element { get; }
        public ScrollToMode Mode { get; } = ScrollToMode.Element;
    }

    public enum ScrollToMode { Element, Position }

    public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView<TVisual>),
            propertyChanged: (b, o, n) => ((ItemsView<TVisual>)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ItemsView<TVisual>));

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        public Internals.TemplatedItemsList<ItemsView<TVisual>, TVisual> TemplatedItems => new Internals.TemplatedItemsList<ItemsView<TVisual>, TVisual>(this);

        internal virtual void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
        }
    }

    /// <summary>One shown row of a list: a group header or an item, with the cell made for it.</summary>
    public sealed class ListRow
    {
        internal ListRow(Cell cell, object item, object group, bool isGroupHeader)
        {
            Cell = cell;
            Item = item;
            Group = group;
            IsGroupHeader = isGroupHeader;
        }

        public Cell Cell { get; }
        public object Item { get; }
        public object Group { get; }
        public bool IsGroupHeader { get; }
    }

    public class ListView : ItemsView<Cell>
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null, BindingMode.OneWayToSource);
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(ListView), false, BindingMode.TwoWay);
        public static readonly BindableProperty RefreshCommandProperty = BindableProperty.Create(nameof(RefreshCommand), typeof(ICommand), typeof(ListView));
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(object), typeof(ListView),
            propertyChanged: (b, o, n) =>
            {
                var list = (ListView)b;
                list.RemoveLogicalChild(o as Element);
                list.AddLogicalChild(n as Element);
            });
        public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(object), typeof(ListView),
            propertyChanged: (b, o, n) =>
            {
                var list = (ListView)b;
                list.RemoveLogicalChild(o as Element);
                list.AddLogicalChild(n as Element);
            });
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty RowHeightProperty = BindableProperty.Create(nameof(RowHeight), typeof(int), typeof(ListView), -1);
        public static readonly BindableProperty IsGroupingEnabledProperty = BindableProperty.Create(nameof(IsGroupingEnabled), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(ListView));
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView), Color.Default);
        public static readonly BindableProperty RefreshControlColorProperty = BindableProperty.Create(nameof(RefreshControlColor), typeof(Color), typeof(ListView), Color.Default);
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);

        readonly Dictionary<object, Cell> _cells = new Dictionary<object, Cell>(ReferenceEqualityComparer.Instance);
        readonly Dictionary<object, Cell> _headers = new Dictionary<object, Cell>(ReferenceEqualityComparer.Instance);
        readonly object _nullKey = new object();

        public ListView() : this(ListViewCachingStrategy.RetainElement)
        {
        }

        public ListView(ListViewCachingStrategy cachingStrategy)
        {
            CachingStrategy = cachingStrategy;
        }

        public ListViewCachingStrategy CachingStrategy { get; }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool IsPullToRefreshEnabled { get => (bool)GetValue(IsPullToRefreshEnabledProperty); set => SetValue(IsPullToRefreshEnabledProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }
        public ICommand RefreshCommand { get => (ICommand)GetValue(RefreshCommandProperty); set => SetValue(RefreshCommandProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public object Footer { get => GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public int RowHeight { get => (int)GetValue(RowHeightProperty); set => SetValue(RowHeightProperty, value); }
        public bool IsGroupingEnabled { get => (bool)GetValue(IsGroupingEnabledProperty); set => SetValue(IsGroupingEnabledProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }
        public Color RefreshControlColor { get => (Color)GetValue(RefreshControlColorProperty); set => SetValue(RefreshControlColorProperty, value); }
        public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemVisibilityEventArgs> ItemAppearing;
        public event EventHandler Refreshing;
        public event EventHandler<ScrollToRequestedEventArgs> ScrollToRequested;

        public void BeginRefresh()
        {
            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
            if (RefreshCommand?.CanExecute(null) == true)
                RefreshCommand.Execute(null);
        }

        public void ScrollTo(object item, ScrollToPosition position, bool animated)
            => ScrollToRequested?.Invoke(this, new ScrollToRequestedEventArgs(item, null, position, animated));

        /// <summary>
        /// This stub does not check IsGroupingEnabled. Xamarin.Forms throws
        /// InvalidOperationException when a group is given while grouping is off.
        /// </summary>
        public void ScrollTo(object item, object group, ScrollToPosition position, bool animated)
            => ScrollToRequested?.Invoke(this, new ScrollToRequestedEventArgs(item, group, position, animated));

        internal override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            OnCollectionChanged(this, null);
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => OnPropertyChanged(nameof(ItemsSource));

        /// <summary>The rows as shown: group headers and items, each with its cell.</summary>
        public IReadOnlyList<ListRow> GetRows()
        {
            var rows = new List<ListRow>();
            var seenItems = new HashSet<object>(ReferenceEqualityComparer.Instance);
            var seenHeaders = new HashSet<object>(ReferenceEqualityComparer.Instance);
            var source = ItemsSource;
            if (source != null)
            {
                foreach (var entry in Snapshot(source))
                {
                    if (IsGroupingEnabled && entry is IEnumerable group && !(entry is string))
                    {
                        seenHeaders.Add(entry);
                        rows.Add(new ListRow(GetCell(_headers, entry, GroupHeaderTemplate, true), entry, entry, true));
                        foreach (var item in Snapshot(group))
                        {
                            seenItems.Add(item ?? _nullKey);
                            rows.Add(new ListRow(GetCell(_cells, item, ItemTemplate, false), item, entry, false));
                        }
                    }
                    else
                    {
                        seenItems.Add(entry ?? _nullKey);
                        rows.Add(new ListRow(GetCell(_cells, entry, ItemTemplate, false), entry, null, false));
                    }
                }
            }
            Forget(_cells, seenItems);
            Forget(_headers, seenHeaders);
            return rows;
        }

        /// <summary>What a tap on a row does: selection, ItemSelected, the cell's Tapped, then ItemTapped.</summary>
        public void NotifyRowTapped(ListRow row)
        {
            if (row.IsGroupHeader)
            {
                row.Cell?.SendTapped();
                return;
            }
            if (SelectionMode != ListViewSelectionMode.None)
            {
                SelectedItem = row.Item;
                // This stub raises ItemSelected on every tap, even when the same item is tapped
                // twice in a row, and always gives index -1. In Xamarin.Forms the event follows an
                // actual change of SelectedItem and carries the item's index.
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(row.Item, -1));
            }
            row.Cell?.SendTapped();
            // ItemIndex is always -1 here, while Xamarin.Forms gives the tapped item's index.
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(row.Group, row.Item));
        }

        static List<object> Snapshot(IEnumerable source)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return source.Cast<object>().ToList();
                }
                catch (InvalidOperationException) when (attempt < 5)
                {
                    // the list changed on a worker thread while it was read
                }
            }
        }

        /// <summary>
        /// This stub builds a cell for every item whenever the rows are read, and raises the cell's
        /// Appearing and the list's ItemAppearing (with index -1) at that point. Xamarin.Forms
        /// creates cells as the platform shows them on screen.
        /// </summary>
        Cell GetCell(Dictionary<object, Cell> cache, object item, DataTemplate template, bool isHeader)
        {
            var key = item ?? _nullKey;
            lock (cache)
            {
                if (cache.TryGetValue(key, out var cell))
                    return cell;
                var selected = template is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : template;
                var content = selected?.CreateContent();
                cell = content as Cell ?? (content is View view ? new ViewCell { View = view } : new TextCell { Text = item?.ToString() });
                if (selected != null)
                {
                    foreach (var value in selected.Values)
                        cell.SetValue(value.Key, value.Value);
                    foreach (var binding in selected.Bindings)
                        cell.SetBinding(binding.Key, binding.Value);
                }
                cell.BindingContext = item;
                AddLogicalChild(cell);
                cache[key] = cell;
                cell.SendAppearing();
                if (!isHeader)
                    ItemAppearing?.Invoke(this, new ItemVisibilityEventArgs(item, -1));
                return cell;
            }
        }

        void Forget(Dictionary<object, Cell> cache, HashSet<object> keep)
        {
            lock (cache)
                foreach (var key in cache.Keys.Where(k => !keep.Contains(k)).ToList())
                {
                    RemoveLogicalChild(cache[key]);
                    cache.Remove(key);
                }
        }
    }

    public enum ListViewSelectionMode { None, Single }
}

namespace Xamarin.Forms.Internals
{
    public sealed class TemplatedItemsList<TView, TItem> where TView : BindableObject where TItem : BindableObject
    {
        readonly BindableObject _owner;

        internal TemplatedItemsList(BindableObject owner)
        {
            _owner = owner;
        }

        public TItem this[int index] => (TItem)(object)((ListView)_owner).GetRows()[index].Cell;

        public int GetGlobalIndexOfItem(object item)
        {
            if (!(_owner is ListView list))
                return -1;
            var rows = list.GetRows();
            for (int i = 0; i < rows.Count; i++)
                if (!rows[i].IsGroupHeader && Equals(rows[i].Item, item))
                    return i;
            return -1;
        }
    }
}

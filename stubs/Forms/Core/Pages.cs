// Stand-in for Xamarin.Forms: Application and its lifecycle, pages, the NavigationPage stack with
// Appearing/Disappearing, FlyoutPage, CarouselPage, and alerts or action sheets that wait for the user.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;

namespace Xamarin.Forms
{
    public class Application : Element, IElementConfiguration<Application>
    {
        Page _mainPage;
        readonly List<Page> _modalStack = new List<Page>();

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; set; }

        /// <summary>
        /// These values live only in memory here, while Xamarin.Forms loads them from app storage
        /// and can save them back.
        /// </summary>
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        public IReadOnlyList<Page> ModalStack
        {
            get
            {
                lock (_modalStack)
                    return _modalStack.ToArray();
            }
        }

        public Page MainPage
        {
            get => _mainPage;
            // This stub accepts null, while Xamarin.Forms throws ArgumentNullException. The stub
            // also sends Appearing and Disappearing from the setter itself, where Xamarin.Forms
            // leaves that to the platform.
            set
            {
                if (_mainPage == value)
                    return;
                var old = _mainPage;
                if (old != null)
                {
                    old.SendDisappearing();
                    RemoveLogicalChild(old);
                }
                _mainPage = value;
                if (value != null)
                {
                    AddLogicalChild(value);
                    value.SendAppearing();
                }
                OnPropertyChanged();
            }
        }

        public IPlatformElementConfiguration<T, Application> On<T>() where T : IConfigPlatform => new PlatformElementConfiguration<T, Application>(this);

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        public void SendStart() => OnStart();

        public void SendSleep() => OnSleep();

        public void SendResume() => OnResume();

        internal void PushModal(Page page)
        {
            lock (_modalStack)
                _modalStack.Add(page);
            AddLogicalChild(page);
            page.SendAppearing();
        }

        internal Page PopModal()
        {
            Page page;
            lock (_modalStack)
            {
                if (_modalStack.Count == 0)
                    return null;
                page = _modalStack[_modalStack.Count - 1];
                _modalStack.RemoveAt(_modalStack.Count - 1);
            }
            page.SendDisappearing();
            RemoveLogicalChild(page);
            return page;
        }
    }

    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        IReadOnlyList<Page> NavigationStack { get; }
        void InsertPageBefore(Page page, Page before);
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        void RemovePage(Page page);
    }

    public class Page : VisualElement, IElementConfiguration<Page>
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page));
        public static readonly BindableProperty BackgroundImageSourceProperty = BindableProperty.Create(nameof(BackgroundImageSource), typeof(ImageSource), typeof(Page));

        bool _hasAppeared;

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public ImageSource BackgroundImageSource { get => (ImageSource)GetValue(BackgroundImageSourceProperty); set => SetValue(BackgroundImageSourceProperty, value); }

        /// <summary>True between SendAppearing and SendDisappearing.</summary>
        public bool HasAppeared => _hasAppeared;

        public event EventHandler Appearing;
        public event EventHandler Disappearing;
        public event EventHandler LayoutChanged;

        /// <summary>
        /// These tasks finish only when something calls Answer on the matching entry in
        /// Alerts.Pending. Xamarin.Forms shows a platform dialog instead.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
            => Alerts.Show(new AlertRequest(this, title, message, null, cancel, null, new string[0]));

        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
            => await Alerts.Show(new AlertRequest(this, title, message, accept, cancel, null, new string[0])).ConfigureAwait(false) == accept;

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
            => Alerts.Show(new AlertRequest(this, title, null, null, cancel, destruction, buttons ?? new string[0], true));

        public virtual void SendAppearing()
        {
            if (_hasAppeared)
                return;
            _hasAppeared = true;
            // This stub sizes the page to the screen itself, while in Xamarin.Forms the platform
            // renderer gives the page its size.
            if (Width <= 0 || Height <= 0)
            {
                // A page shown on the screen gets the screen's size.
                var screen = Device.Info.ScaledScreenSize;
                Layout(new Rectangle(0, 0, screen.Width, screen.Height));
            }
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        public virtual void SendDisappearing()
        {
            if (!_hasAppeared)
                return;
            _hasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The back button: true when the page handled it itself.</summary>
        public bool SendBackButtonPressed() => OnBackButtonPressed();

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        /// <summary>
        /// This stub always returns false. In Xamarin.Forms the base implementation pops a page
        /// shown modally and reports that it handled the press.
        /// </summary>
        protected virtual bool OnBackButtonPressed() => false;

        /// <summary>
        /// The body is empty here, while Xamarin.Forms lays out the page's children inside its
        /// Padding.
        /// </summary>
        protected virtual void LayoutChildren(double x, double y, double width, double height)
        {
        }

        /// <summary>
        /// This stub only raises LayoutChanged, while Xamarin.Forms lays out the children before
        /// raising it.
        /// </summary>
        public void ForceLayout() => LayoutChanged?.Invoke(this, EventArgs.Empty);

        public IPlatformElementConfiguration<T, Page> On<T>() where T : IConfigPlatform => new PlatformElementConfiguration<T, Page>(this);
    }

    public class ToolbarItem : Element
    {
        public string Text { get; set; }
        public System.Windows.Input.ICommand Command { get; set; }
        public ImageSource IconImageSource { get; set; }
    }

    public abstract class TemplatedPage : Page
    {
    }

    public class ContentPage : TemplatedPage
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage),
            propertyChanged: (b, o, n) =>
            {
                var page = (ContentPage)b;
                page.RemoveLogicalChild(o as Element);
                page.AddLogicalChild(n as Element);
            });

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class NavigationPage : Page, IPageContainer<Page>
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);

        readonly List<Page> _stack = new List<Page>();
        readonly NavigationProxy _proxy;

        public NavigationPage()
        {
            _proxy = new NavigationProxy(this);
            Navigation = _proxy;
        }

        public NavigationPage(Page root) : this()
        {
            Push(root);
        }

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }

        public Page CurrentPage
        {
            get
            {
                lock (_stack)
                    return _stack.LastOrDefault();
            }
        }

        public IReadOnlyList<Page> Stack
        {
            get
            {
                lock (_stack)
                    return _stack.ToArray();
            }
        }

        public event EventHandler<NavigationEventArgs> Pushed;
        public event EventHandler<NavigationEventArgs> Popped;
        public event EventHandler<NavigationEventArgs> PoppedToRoot;
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);

        public Task PushAsync(Page page) => PushAsync(page, true);

        /// <summary>
        /// The animated flag is ignored, and the push happens synchronously, so the task returned
        /// is already complete.
        /// </summary>
        public Task PushAsync(Page page, bool animated)
        {
            Push(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated) => Task.FromResult(Pop());

        public Task PopToRootAsync() => PopToRootAsync(true);

        public Task PopToRootAsync(bool animated)
        {
            Page top, root;
            lock (_stack)
            {
                if (_stack.Count <= 1)
                    return Task.CompletedTask;
                top = _stack[_stack.Count - 1];
                root = _stack[0];
            }
            if (HasAppeared)
                top.SendDisappearing();
            Page[] removed;
            lock (_stack)
            {
                removed = _stack.Skip(1).ToArray();
                _stack.RemoveRange(1, _stack.Count - 1);
            }
            foreach (var page in removed)
                RemoveLogicalChild(page);
            if (HasAppeared)
                root.SendAppearing();
            OnPropertyChanged(nameof(CurrentPage));
            // This stub passes plain NavigationEventArgs holding only the root. Xamarin.Forms
            // raises PoppedToRootEventArgs, which also lists the popped pages.
            PoppedToRoot?.Invoke(this, new NavigationEventArgs(root));
            return Task.CompletedTask;
        }

        void Push(Page page)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            var old = CurrentPage;
            if (old != null && HasAppeared)
                old.SendDisappearing();
            lock (_stack)
                _stack.Add(page);
            page.Navigation = _proxy;
            AddLogicalChild(page);
            if (HasAppeared)
                page.SendAppearing();
            OnPropertyChanged(nameof(CurrentPage));
            Pushed?.Invoke(this, new NavigationEventArgs(page));
        }

        Page Pop()
        {
            Page page;
            lock (_stack)
            {
                if (_stack.Count <= 1)
                    return null;
                page = _stack[_stack.Count - 1];
            }
            if (HasAppeared)
                page.SendDisappearing();
            lock (_stack)
                _stack.Remove(page);
            RemoveLogicalChild(page);
            if (HasAppeared)
                CurrentPage?.SendAppearing();
            OnPropertyChanged(nameof(CurrentPage));
            Popped?.Invoke(this, new NavigationEventArgs(page));
            return page;
        }

        internal void Insert(Page page, Page before)
        {
            lock (_stack)
            {
                int index = _stack.IndexOf(before);
                if (index < 0)
                    throw new ArgumentException("before must be in the navigation stack");
                _stack.Insert(index, page);
            }
            page.Navigation = _proxy;
            AddLogicalChild(page);
        }

        internal void Remove(Page page)
        {
            // Here a page that is not in the stack is ignored, and a lone root page that is also
            // current is silently kept, because Pop returns null. Xamarin.Forms throws in both
            // cases.
            if (page == CurrentPage)
            {
                Pop();
                return;
            }
            bool removed;
            lock (_stack)
                removed = _stack.Remove(page);
            if (removed)
                RemoveLogicalChild(page);
        }

        public override void SendAppearing()
        {
            base.SendAppearing();
            CurrentPage?.SendAppearing();
        }

        public override void SendDisappearing()
        {
            CurrentPage?.SendDisappearing();
            base.SendDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            var current = CurrentPage;
            if (current != null && current.SendBackButtonPressed())
                return true;
            lock (_stack)
                if (_stack.Count <= 1)
                    return false;
            Pop();
            return true;
        }

        sealed class NavigationProxy : INavigation
        {
            readonly NavigationPage _owner;

            public NavigationProxy(NavigationPage owner)
            {
                _owner = owner;
            }

            public IReadOnlyList<Page> ModalStack => Application.Current?.ModalStack ?? new Page[0];
            public IReadOnlyList<Page> NavigationStack => _owner.Stack;
            public void InsertPageBefore(Page page, Page before) => _owner.Insert(page, before);
            public Task<Page> PopAsync() => _owner.PopAsync();
            public Task<Page> PopAsync(bool animated) => _owner.PopAsync(animated);
            public Task<Page> PopModalAsync() => Task.FromResult(Application.Current?.PopModal());
            public Task<Page> PopModalAsync(bool animated) => PopModalAsync();
            public Task PopToRootAsync() => _owner.PopToRootAsync();
            public Task PopToRootAsync(bool animated) => _owner.PopToRootAsync(animated);
            public Task PushAsync(Page page) => _owner.PushAsync(page);
            public Task PushAsync(Page page, bool animated) => _owner.PushAsync(page, animated);

            public Task PushModalAsync(Page page)
            {
                Application.Current?.PushModal(page);
                return Task.CompletedTask;
            }

            public Task PushModalAsync(Page page, bool animated) => PushModalAsync(page);
            public void RemovePage(Page page) => _owner.Remove(page);
        }
    }

    public interface IPageContainer<out T> where T : Page
    {
        T CurrentPage { get; }
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Page page)
        {
            Page = page;
        }

        public Page Page { get; }
    }

    public enum FlyoutLayoutBehavior { Default, SplitOnLandscape, Split, SplitOnPortrait, Popover }

    public class FlyoutPage : Page
    {
        public static readonly BindableProperty IsPresentedProperty = BindableProperty.Create(nameof(IsPresented), typeof(bool), typeof(FlyoutPage), false,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((FlyoutPage)b).IsPresentedChanged?.Invoke(b, EventArgs.Empty));
        public static readonly BindableProperty IsGestureEnabledProperty = BindableProperty.Create(nameof(IsGestureEnabled), typeof(bool), typeof(FlyoutPage), true);
        public static readonly BindableProperty FlyoutLayoutBehaviorProperty = BindableProperty.Create(nameof(FlyoutLayoutBehavior), typeof(FlyoutLayoutBehavior), typeof(FlyoutPage), FlyoutLayoutBehavior.Default);

        Page _flyout;
        Page _detail;

        public Page Flyout
        {
            get => _flyout;
            // This stub accepts null and a page with no Title. Xamarin.Forms throws on null and
            // throws InvalidOperationException when the flyout page's Title is not set.
            set
            {
                if (_flyout == value)
                    return;
                var old = _flyout;
                if (old != null)
                {
                    if (HasAppeared)
                        old.SendDisappearing();
                    RemoveLogicalChild(old);
                }
                _flyout = value;
                if (value != null)
                {
                    AddLogicalChild(value);
                    if (HasAppeared)
                        value.SendAppearing();
                }
                OnPropertyChanged();
            }
        }

        public Page Detail
        {
            get => _detail;
            // This stub accepts null, while Xamarin.Forms throws ArgumentNullException for a null
            // Detail.
            set
            {
                if (_detail == value)
                    return;
                var old = _detail;
                if (old != null)
                {
                    if (HasAppeared)
                        old.SendDisappearing();
                    RemoveLogicalChild(old);
                }
                _detail = value;
                if (value != null)
                {
                    AddLogicalChild(value);
                    if (HasAppeared)
                        value.SendAppearing();
                }
                OnPropertyChanged();
            }
        }

        public bool IsPresented { get => (bool)GetValue(IsPresentedProperty); set => SetValue(IsPresentedProperty, value); }
        public bool IsGestureEnabled { get => (bool)GetValue(IsGestureEnabledProperty); set => SetValue(IsGestureEnabledProperty, value); }
        public FlyoutLayoutBehavior FlyoutLayoutBehavior { get => (FlyoutLayoutBehavior)GetValue(FlyoutLayoutBehaviorProperty); set => SetValue(FlyoutLayoutBehaviorProperty, value); }

        public event EventHandler IsPresentedChanged;

        public override void SendAppearing()
        {
            base.SendAppearing();
            Flyout?.SendAppearing();
            Detail?.SendAppearing();
        }

        public override void SendDisappearing()
        {
            Detail?.SendDisappearing();
            Flyout?.SendDisappearing();
            base.SendDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            if (IsPresented)
            {
                IsPresented = false;
                return true;
            }
            return Detail?.SendBackButtonPressed() ?? false;
        }
    }

    public abstract class MultiPage<T> : Page, IPageContainer<T> where T : Page
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(System.Collections.IEnumerable), typeof(MultiPage<T>),
            propertyChanged: (b, o, n) => ((MultiPage<T>)b).OnItemsSourceChanged(o as INotifyCollectionChanged, n as INotifyCollectionChanged));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(MultiPage<T>));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(MultiPage<T>), null,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((MultiPage<T>)b).SelectPageOf(n));

        readonly ObservableCollection<T> _children = new ObservableCollection<T>();
        T _current;

        public System.Collections.IEnumerable ItemsSource { get => (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        void OnItemsSourceChanged(INotifyCollectionChanged oldItems, INotifyCollectionChanged newItems)
        {
            if (oldItems != null)
                oldItems.CollectionChanged -= ItemsChanged;
            if (newItems != null)
                newItems.CollectionChanged += ItemsChanged;
            ItemsChanged(this, null);
        }

        // One page per item, made from the template with the item as its binding context; pages of kept items stay.
        void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var items = ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            foreach (var page in _children.Where(page => !items.Contains(page.BindingContext)).ToList())
                _children.Remove(page);
            for (var i = 0; i < items.Count; i++)
            {
                var page = _children.FirstOrDefault(p => Equals(p.BindingContext, items[i]));
                if (page == null)
                {
                    var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(items[i], this) : ItemTemplate;
                    page = (T)template.CreateContent();
                    page.BindingContext = items[i];
                }
                else if (_children.IndexOf(page) == i)
                    continue;
                else
                    _children.Remove(page);
                _children.Insert(i, page);
            }
            SelectPageOf(SelectedItem);
        }

        void SelectPageOf(object item)
        {
            var page = _children.FirstOrDefault(p => Equals(p.BindingContext, item));
            if (page != null)
                CurrentPage = page;
        }

        protected MultiPage()
        {
            _children.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                    foreach (T page in e.OldItems)
                        RemoveLogicalChild(page);
                if (e.NewItems != null)
                    foreach (T page in e.NewItems)
                        AddLogicalChild(page);
                if (CurrentPage == null || !_children.Contains(CurrentPage))
                    CurrentPage = _children.FirstOrDefault();
                OnPagesChanged(e);
            };
        }

        public IList<T> Children => _children;

        public T CurrentPage
        {
            get => _current;
            set
            {
                if (Equals(_current, value))
                    return;
                var old = _current;
                if (old != null && HasAppeared)
                    old.SendDisappearing();
                _current = value;
                if (value != null && HasAppeared)
                    value.SendAppearing();
                OnPropertyChanged();
                if (ItemsSource != null)
                    SelectedItem = value?.BindingContext;
                OnCurrentPageChanged();
                CurrentPageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler CurrentPageChanged;
        public event NotifyCollectionChangedEventHandler PagesChanged;

        protected virtual void OnCurrentPageChanged()
        {
        }

        protected virtual void OnPagesChanged(NotifyCollectionChangedEventArgs args) => PagesChanged?.Invoke(this, args);

        public override void SendAppearing()
        {
            base.SendAppearing();
            CurrentPage?.SendAppearing();
        }

        public override void SendDisappearing()
        {
            CurrentPage?.SendDisappearing();
            base.SendDisappearing();
        }
    }

    public class CarouselPage : MultiPage<ContentPage>
    {
    }
}

namespace Xamarin.Forms.Internals
{
    /// <summary>An alert or action sheet waiting for the user's answer.</summary>
    public sealed class AlertRequest
    {
        readonly TaskCompletionSource<string> _result = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

        internal AlertRequest(Page page, string title, string message, string accept, string cancel, string destruction, string[] buttons, bool isActionSheet = false)
        {
            Page = page;
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
            Destruction = destruction;
            Buttons = buttons;
            IsActionSheet = isActionSheet;
        }

        public Page Page { get; }
        public string Title { get; }
        public string Message { get; }
        public string Accept { get; }
        public string Cancel { get; }
        public string Destruction { get; }
        public string[] Buttons { get; }
        public bool IsActionSheet { get; }
        internal Task<string> Result => _result.Task;

        /// <summary>All the answers the user can give, in the order they are shown.</summary>
        public IEnumerable<string> Answers
            => new[] { Destruction }.Concat(Buttons).Concat(new[] { Accept, Cancel }).Where(a => a != null);

        public void Answer(string text) => _result.TrySetResult(text);
    }

    public static class Alerts
    {
        static readonly List<AlertRequest> Open = new List<AlertRequest>();

        /// <summary>The alerts that wait for an answer, oldest first.</summary>
        public static IReadOnlyList<AlertRequest> Pending
        {
            get
            {
                lock (Open)
                    return Open.ToArray();
            }
        }

        internal static async Task<string> Show(AlertRequest request)
        {
            lock (Open)
                Open.Add(request);
            try
            {
                return await request.Result.ConfigureAwait(false);
            }
            finally
            {
                lock (Open)
                    Open.Remove(request);
            }
        }
    }
}

// Stand-in for Xamarin.Forms: Device and its main-thread queue, DependencyService, MessagingCenter,
// the registry of exported renderers, effects and dependencies, and animations that finish at once.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";

        /// <summary>
        /// The platform is fixed at Android unless internal code sets it, where Xamarin.Forms
        /// reports the platform the app actually runs on.
        /// </summary>
        public static string RuntimePlatform { get; internal set; } = Android;

        public static TargetIdiom Idiom { get; internal set; } = TargetIdiom.Phone;

        /// <summary>
        /// The screen sizes and the scaling factor here are fixed (360 by 640 scaled, 1080 by 1920
        /// pixels, factor 3), where Xamarin.Forms reads them from the device.
        /// </summary>
        public static DeviceInfo Info { get; } = new ScreenInfo();

        public static bool IsInvokeRequired => !MainThreadQueue.IsMainThread;

        public static void BeginInvokeOnMainThread(Action action) => MainThreadQueue.Post(action);

        public static Task InvokeOnMainThreadAsync(Action action)
            => InvokeOnMainThreadAsync(() =>
            {
                action();
                return true;
            });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            if (MainThreadQueue.IsMainThread)
                return Task.FromResult(func());
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            MainThreadQueue.Post(() =>
            {
                try
                {
                    tcs.TrySetResult(func());
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });
            return tcs.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
            => InvokeOnMainThreadAsync(async () =>
            {
                await funcTask().ConfigureAwait(false);
                return true;
            });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (MainThreadQueue.IsMainThread)
                return funcTask();
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            MainThreadQueue.Post(async () =>
            {
                try
                {
                    tcs.TrySetResult(await funcTask().ConfigureAwait(true));
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });
            return tcs.Task;
        }

        static int _shortTimers;

        /// <summary>Timers of two seconds or less that have not yet stopped: the text host waits for them.</summary>
        internal static int PendingShortTimers => Volatile.Read(ref _shortTimers);

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var isShort = interval <= TimeSpan.FromSeconds(2);
            if (isShort)
                Interlocked.Increment(ref _shortTimers);
            Timer timer = null;
            timer = new Timer(_ => MainThreadQueue.Post(() =>
            {
                var again = false;
                try
                {
                    again = callback();
                }
                finally
                {
                    if (again)
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                    else
                    {
                        timer.Dispose();
                        if (isShort)
                            Interlocked.Decrement(ref _shortTimers);
                    }
                }
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        sealed class ScreenInfo : DeviceInfo
        {
            public override Size ScaledScreenSize => new Size(360, 640);
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override double ScalingFactor => 3;
        }
    }

    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType)
        {
            Implementor = implementorType;
        }

        public Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly object Lock = new object();
        static readonly List<Type> Implementors = new List<Type>();
        static readonly Dictionary<Type, object> Instances = new Dictionary<Type, object>();

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            Type implementor;
            lock (Lock)
            {
                implementor = Implementors.LastOrDefault(t => t == typeof(T)) ?? Implementors.LastOrDefault(t => typeof(T).IsAssignableFrom(t));
                if (implementor == null)
                    return null;
                if (fetchTarget == DependencyFetchTarget.GlobalInstance && Instances.TryGetValue(implementor, out var instance))
                    return (T)instance;
            }
            var created = (T)Activator.CreateInstance(implementor, true);
            if (fetchTarget == DependencyFetchTarget.NewInstance)
                return created;
            lock (Lock)
            {
                if (Instances.TryGetValue(implementor, out var existing))
                    return (T)existing;
                Instances[implementor] = created;
            }
            return created;
        }

        /// <summary>
        /// Resolve goes straight to Get in this stub, where Xamarin.Forms first asks any resolver
        /// set through DependencyResolver.ResolveUsing.
        /// </summary>
        public static T Resolve<T>(DependencyFetchTarget fallbackFetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
            => Get<T>(fallbackFetchTarget);

        public static void Register<T>() where T : class => Register(typeof(T));

        /// <summary>
        /// The service type T is ignored here and only TImpl is registered, so Get finds it by
        /// assignability. Xamarin.Forms maps T to TImpl.
        /// </summary>
        public static void Register<T, TImpl>() where T : class where TImpl : class, T => Register(typeof(TImpl));

        internal static void Register(Type implementor)
        {
            lock (Lock)
                if (!Implementors.Contains(implementor))
                    Implementors.Add(implementor);
        }
    }

    public static class MessagingCenter
    {
        sealed class Subscription
        {
            public WeakReference Subscriber;
            public Action<object, object> Callback;
            public object Source;
        }

        static readonly Dictionary<(string, Type, Type), List<Subscription>> Subscriptions = new Dictionary<(string, Type, Type), List<Subscription>>();

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
            => Deliver((message, typeof(TSender), typeof(TArgs)), sender, args);

        public static void Send<TSender>(TSender sender, string message) where TSender : class
            => Deliver((message, typeof(TSender), null), sender, null);

        /// <summary>
        /// A null callback is not rejected at subscription in this stub and fails only when a
        /// message is delivered, where Xamarin.Forms throws ArgumentNullException when subscribing.
        /// </summary>
        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
            => Add((message, typeof(TSender), typeof(TArgs)), subscriber, (s, a) => callback((TSender)s, (TArgs)a), source);

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
            => Add((message, typeof(TSender), null), subscriber, (s, a) => callback((TSender)s), source);

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
            => Remove((message, typeof(TSender), typeof(TArgs)), subscriber);

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
            => Remove((message, typeof(TSender), null), subscriber);

        static void Add((string, Type, Type) key, object subscriber, Action<object, object> callback, object source)
        {
            if (subscriber == null)
                throw new ArgumentNullException(nameof(subscriber));
            lock (Subscriptions)
            {
                if (!Subscriptions.TryGetValue(key, out var list))
                    Subscriptions[key] = list = new List<Subscription>();
                list.Add(new Subscription { Subscriber = new WeakReference(subscriber), Callback = callback, Source = source });
            }
        }

        static void Remove((string, Type, Type) key, object subscriber)
        {
            lock (Subscriptions)
                if (Subscriptions.TryGetValue(key, out var list))
                    list.RemoveAll(s => !s.Subscriber.IsAlive || ReferenceEquals(s.Subscriber.Target, subscriber));
        }

        static void Deliver((string, Type, Type) key, object sender, object args)
        {
            Subscription[] targets;
            lock (Subscriptions)
            {
                if (!Subscriptions.TryGetValue(key, out var list))
                    return;
                list.RemoveAll(s => !s.Subscriber.IsAlive);
                targets = list.ToArray();
            }
            foreach (var subscription in targets)
                if (subscription.Subscriber.IsAlive && (subscription.Source == null || ReferenceEquals(subscription.Source, sender)))
                    subscription.Callback(sender, args);
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ExportCellAttribute : HandlerAttribute
    {
        public ExportCellAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ExportEffectAttribute : Attribute
    {
        public ExportEffectAttribute(Type effectType, string uniqueName)
        {
            Type = effectType;
            Id = uniqueName;
        }

        internal Type Type { get; }
        internal string Id { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResolutionGroupNameAttribute : Attribute
    {
        public ResolutionGroupNameAttribute(string name)
        {
            ShortName = name;
        }

        internal string ShortName { get; }
    }

    public enum AnimationRepeat { None }

    /// <summary>Animations finish at once, so an easing is only named.</summary>
    public class Easing
    {
        public static readonly Easing Linear = new Easing();
        public static readonly Easing SpringOut = new Easing();
    }

    /// <summary>An animation that applies its end value and finishes at once.</summary>
    public class Animation
    {
        readonly Action<double> _callback;
        readonly double _start;
        readonly double _end;
        readonly Action _finished;
        readonly List<Animation> _children = new List<Animation>();

        public Animation()
        {
        }

        public Animation(Action<double> callback, double start = 0, double end = 1, Easing easing = null, Action finished = null)
        {
            _callback = callback;
            _start = start;
            _end = end;
            _finished = finished;
        }

        /// <summary>
        /// The begin and finish fractions are ignored. A child runs, in the order it was added,
        /// right after its parent's callback has received the end value.
        /// </summary>
        public void Add(double beginAt, double finishAt, Animation animation) => _children.Add(animation);

        /// <summary>
        /// Rate, length, easing and repeat are ignored, so the animation runs once and reports that
        /// it was not cancelled. Xamarin.Forms repeats while repeat returns true.
        /// </summary>
        public void Commit(IAnimatable owner, string name, uint rate = 16, uint length = 250, Easing easing = null,
            Action<double, bool> finished = null, Func<bool> repeat = null)
        {
            Run();
            finished?.Invoke(_end, false);
        }

        void Run()
        {
            _callback?.Invoke(_end);
            foreach (var child in _children)
                child.Run();
            _finished?.Invoke();
        }
    }

    public static class ViewExtensions
    {
        /// <summary>
        /// These extensions set the final value at once and give true. In Xamarin.Forms the result
        /// is true only when the animation was cancelled, and false when it ran to its end.
        /// </summary>
        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            view.Opacity = opacity;
            return Task.FromResult(true);
        }

        public static Task<bool> LayoutTo(this VisualElement view, Rectangle bounds, uint length = 250, Easing easing = null)
        {
            view.Layout(bounds);
            return Task.FromResult(true);
        }

        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            view.Scale = scale;
            return Task.FromResult(true);
        }

        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null)
        {
            view.TranslationX = x;
            view.TranslationY = y;
            return Task.FromResult(true);
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public enum DeviceOrientation { Portrait, Landscape, PortraitUp, PortraitDown, LandscapeLeft, LandscapeRight, Other }

    public static class DeviceOrientationExtensions
    {
        public static bool IsPortrait(this DeviceOrientation orientation)
            => orientation == DeviceOrientation.Portrait || orientation == DeviceOrientation.PortraitUp || orientation == DeviceOrientation.PortraitDown;
    }

    public abstract class DeviceInfo
    {
        public abstract Size ScaledScreenSize { get; }
        public abstract Size PixelScreenSize { get; }
        public abstract double ScalingFactor { get; }
        public DeviceOrientation CurrentOrientation { get; set; } = DeviceOrientation.Portrait;
    }

    public abstract class HandlerAttribute : Attribute
    {
        protected HandlerAttribute(Type handler, Type target)
        {
            HandlerType = handler;
            TargetType = target;
        }

        internal Type HandlerType { get; }
        internal Type TargetType { get; }
    }

    /// <summary>The registry that Forms.Init fills from [assembly: ExportRenderer], [ExportEffect] and [Dependency].</summary>
    public static class Registrar
    {
        static readonly Dictionary<Type, Type> Handlers = new Dictionary<Type, Type>();
        static readonly Dictionary<string, Type> Effects = new Dictionary<string, Type>();
        static readonly HashSet<Assembly> Scanned = new HashSet<Assembly>();

        public static void RegisterAll(IEnumerable<Assembly> assemblies)
        {
            foreach (var assembly in assemblies)
            {
                lock (Scanned)
                    if (!Scanned.Add(assembly))
                        continue;
                object[] attributes;
                try
                {
                    attributes = assembly.GetCustomAttributes(false);
                }
                catch (Exception)
                {
                    continue;
                }
                var group = attributes.OfType<ResolutionGroupNameAttribute>().FirstOrDefault()?.ShortName;
                foreach (var attribute in attributes)
                {
                    switch (attribute)
                    {
                        case HandlerAttribute handler:
                            lock (Handlers)
                                Handlers[handler.HandlerType] = handler.TargetType;
                            break;
                        case ExportEffectAttribute effect:
                            lock (Effects)
                                Effects[group == null ? effect.Id : group + "." + effect.Id] = effect.Type;
                            break;
                        case DependencyAttribute dependency:
                            DependencyService.Register(dependency.Implementor);
                            break;
                    }
                }
            }
        }

        internal static Type GetEffectType(string name)
        {
            lock (Effects)
                return Effects.TryGetValue(name, out var type) ? type : null;
        }
    }

    /// <summary>The app's main thread: one thread that runs a queue, with a SynchronizationContext that posts to it.</summary>
    public static class MainThreadQueue
    {
        static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        static readonly object StartLock = new object();
        static Thread _thread;
        static int _running;

        public static event Action<Exception> UnhandledException;

        public static bool IsMainThread => _thread != null && Thread.CurrentThread == _thread;

        /// <summary>True when nothing is queued or running on the main thread.</summary>
        public static bool IsIdle => Queue.Count == 0 && Volatile.Read(ref _running) == 0;

        public static void Post(Action action)
        {
            EnsureStarted();
            Queue.Add(action);
        }

        static void EnsureStarted()
        {
            if (_thread != null)
                return;
            lock (StartLock)
            {
                if (_thread != null)
                    return;
                var thread = new Thread(Pump) { IsBackground = true, Name = "Main" };
                _thread = thread;
                thread.Start();
            }
        }

        static void Pump()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext());
            foreach (var action in Queue.GetConsumingEnumerable())
            {
                Interlocked.Exchange(ref _running, 1);
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    if (UnhandledException != null)
                        UnhandledException(ex);
                    else
                        Console.Error.WriteLine("Unhandled on main thread: " + ex);
                }
                finally
                {
                    Interlocked.Exchange(ref _running, 0);
                }
            }
        }

        sealed class MainThreadSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainThreadQueue.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread)
                    d(state);
                else
                    Device.InvokeOnMainThreadAsync(() => d(state)).Wait();
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

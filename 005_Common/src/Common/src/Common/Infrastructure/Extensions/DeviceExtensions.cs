/*
 * Picks values or actions by device and runs work on the UI thread, on top of Xamarin.Forms
 * Device. OnDevice, OnPlatform and OnNarrowScreen choose between a phone/tablet, iOS/Android or
 * narrow/default alternative. Other idioms fall back to the phone choice, and OnPlatform<T> falls
 * back to iOS. The InvokeOnMainThread overloads and BeginInvokeOnMainThreadAsync run work on the
 * main thread and let callers wait for it. StartDynamicTimer polls a callback through a chain of
 * Device timers whose interval shrinks from stage to stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Services;
using Xamarin.Forms;

namespace Common.Infrastructure.Extensions
{
    /// <summary>
    /// One stage of a dynamic timer: Interval is the tick period in milliseconds, and TickCount is
    /// how many ticks the stage lasts before the next stage starts.
    /// </summary>
    public struct DynamicTimerInterval
    {
        public int Interval { get; private set; }
        public int TickCount { get; private set; }

        public DynamicTimerInterval(int interval, int range)
        {
            this.Interval = interval;
            this.TickCount = range;
        }
    }

    public static class DeviceExtensions
    {
        public static bool IsPhone()
        {
            return Device.Idiom == TargetIdiom.Phone;
        }

        public static T OnDevice<T>(this T phone, T tablet)
        {
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone:
                    return phone;
                case TargetIdiom.Tablet:
                    return tablet;
                default:
                    return phone;
            }
        }

        public static double DeviceValue(this double phoneValue)
        {
            // Tablets get 1.5 times the phone value, e.g. 10 becomes 15; the int overload
            // truncates, so 5 becomes 7.5 and then 7.
            double tabletValue = 1.5 * phoneValue;
            return OnDevice(phoneValue, tabletValue);
        }

        public static int DeviceValue(this int phoneValue)
        {
            return (int)DeviceValue((double)phoneValue);
        }

        public static T OnDevice<T>(T value)
        {
            return OnDevice(value, value);
        }

        public static void OnDevice(Action phone = null, Action tablet = null)
        {
            switch (Device.Idiom)
            {
                case TargetIdiom.Phone:
                    phone?.Invoke();
                    break;
                case TargetIdiom.Tablet:
                    tablet?.Invoke();
                    break;
                default:
                    phone?.Invoke();
                    break;
            }
        }

        public static T OnPlatform<T>(this T iOS, T android)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return iOS;
                case Device.Android:
                    return android;
                default:
                    return iOS;
            }
        }

        /// <summary>
        /// Unlike OnPlatform&lt;T&gt;, any other platform runs defaultPlatform rather than the iOS
        /// choice.
        /// </summary>
        public static void OnPlatform(Action iOS = null, Action android = null, Action defaultPlatform = null)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    iOS?.Invoke();
                    break;
                case Device.Android:
                    android?.Invoke();
                    break;
                default:
                    defaultPlatform?.Invoke();
                    break;
            }
        }

        public static TValue OnNarrowScreen<TValue>(this TValue narrowValue, TValue defaultValue, float narrowScreenThreshold)
        {
            // The screen counts as narrow only when the scaled width is strictly less than the
            // threshold.
            return Device.Info.ScaledScreenSize.Width < narrowScreenThreshold ? narrowValue : defaultValue;
        }

        public static void OnNarrowScreen(Action narrowAction, Action defaultAction, float narrowScreenThreshold)
        {
            var resultAction = OnNarrowScreen<Action>(narrowAction, defaultAction, narrowScreenThreshold);
            resultAction?.Invoke();
        }

        public static async Task BeginInvokeOnMainThreadAsync(Action action)
        {
            // The completion source lets the caller await an action that is only queued on the
            // main thread. An exception is sent to AnalyticsService and then surfaces at the
            // caller's await.
            var tcs = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action();
                    tcs.TrySetResult(true);
                }
                catch (Exception ex)
                {
                    AnalyticsService.TrackError(ex);
                    tcs.TrySetException(ex);
                }
            });
            await tcs.Task.ConfigureAwait(false);
        }

        public static void StartDynamicTimer(Func<bool> timerFunc, IList<DynamicTimerInterval> intervals = null, bool useLastIntervalForever = false)
        {
            if (timerFunc is null)
            {
                throw new ArgumentNullException(nameof(timerFunc));
            }

            // Default schedule: 1000 ms for 2 ticks, then 500×4, 250×8, 125×16 and 62×32; the loop
            // stops when the interval would drop to 31.
            if (intervals is null)
            {
                intervals = new List<DynamicTimerInterval>();
                int interval = 1000;
                int range = 2;
                while (interval > 50)
                {
                    intervals.Add(new DynamicTimerInterval(interval, range));
                    interval /= 2;
                    range *= 2;
                }
            }

            StartDynamicTimer(intervals?.ToList(), 0, timerFunc, useLastIntervalForever);
        }

        public static void InvokeOnMainThread(Action action)
        {
            if (action is null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            // Off the main thread this blocks the caller until the action has run there; on the
            // main thread it runs inline.
            if (Device.IsInvokeRequired)
            {
                Device.InvokeOnMainThreadAsync(action).Wait();
            }
            else
            {
                action();
            }
        }

        public static async Task InvokeOnMainThread(Func<Task> func)
        {
            if (func is null)
            {
                throw new ArgumentNullException(nameof(func));
            }

            if (Device.IsInvokeRequired)
            {
	           await Device.InvokeOnMainThreadAsync(func).ConfigureAwait(false);
            }
            else
            {
	           await func().ConfigureAwait(false);
            }
        }

        public static async Task<T> InvokeOnMainThread<T>(Func<Task<T>> func)
        {
            if (func is null)
            {
                throw new ArgumentNullException(nameof(func));
            }

            if (Device.IsInvokeRequired)
            {
	           return await Device.InvokeOnMainThreadAsync(func).ConfigureAwait(false);
            }

            return await func().ConfigureAwait(false);
        }

        /// <summary>
        /// Runs one stage. If timerFunc returns false, this stage's timer stops and no later stage
        /// starts, which ends the whole chain.
        /// </summary>
        private static void StartDynamicTimer(List<DynamicTimerInterval> intervals, int currentInterval, Func<bool> timerFunc, bool useLastIntervalForever)
        {
            var tickCount = 0;
            var maxTickCount = intervals[currentInterval].TickCount;
            bool isLastTimer = currentInterval == intervals.Count - 1;
            // With useLastIntervalForever, the final stage never counts ticks and runs until
            // timerFunc returns false.
            bool isLastForeverTimer = isLastTimer && useLastIntervalForever;

            Device.StartTimer(TimeSpan.FromMilliseconds(intervals[currentInterval].Interval), () =>
            {
                // The tick that reaches TickCount ends the stage without calling timerFunc, so
                // timerFunc runs TickCount − 1 times per stage; e.g. TickCount 2 gives one call.
                if (!isLastForeverTimer && ++tickCount >= maxTickCount)
                {
                    if (!isLastTimer)
                    {
                        // The next stage is started from a separate task, while this stage's timer
                        // returns false.
                        Task.Run(() => StartDynamicTimer(intervals, ++currentInterval, timerFunc, useLastIntervalForever));
                    }

                    return false;
                }

                return timerFunc();
            });
        }
    }
}

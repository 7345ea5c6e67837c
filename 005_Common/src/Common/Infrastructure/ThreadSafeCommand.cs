/*
 * Turns each supported delegate shape into one Func<object, Task> and guards each run with an
 * interlocked 0/1 flag. The flag is cleared in finally once the task ends, either at once or after
 * the delay on a one-shot timer. Exceptions from the delegate go to AnalyticsService.TrackError
 * and are not rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.Services;
using Xamarin.Forms;

namespace Common.Infrastructure
{
    /// <summary>
    ///  A command that runs one execution at a time: taps that come while it runs, or within the delay after it,
    ///  are ignored. Commands created with the global flag share one lock, so that only one of them runs at a time.
    /// </summary>
    public class ThreadSafeCommand : ICommand
    {
        private static int _globalLock;

        private readonly Func<object, Task> _execute;
        private readonly Func<bool> _canExecute;
        private readonly int _delay;
        private readonly bool _isGlobal;
        private int _localLock;

        public ThreadSafeCommand(Action execute, int timeoutMs = 0, bool isGlobal = false)
            : this(arg => execute(), timeoutMs, isGlobal)
        {
        }

        /// <summary>
        /// Chains to the Func&lt;object, Task&gt; constructor first, then stores canExecute; this
        /// is the only constructor that sets it.
        /// </summary>
        public ThreadSafeCommand(Action execute, Func<bool> canExecute, int timeoutMs = 0, bool isGlobal = false)
            : this(arg => execute(), timeoutMs, isGlobal)
        {
            _canExecute = canExecute;
        }

        public ThreadSafeCommand(Action<object> execute, int timeoutMs = 0, bool isGlobal = false)
            : this(arg =>
            {
                execute(arg);
                return Task.CompletedTask;
            }, timeoutMs, isGlobal)
        {
        }

        public ThreadSafeCommand(Func<Task> execute, int timeoutMs = 0, bool isGlobal = false)
            : this(arg => execute(), timeoutMs, isGlobal)
        {
        }

        public ThreadSafeCommand(Func<object, Task> execute, int timeoutMs = 0, bool isGlobal = false)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _delay = timeoutMs;
            _isGlobal = isGlobal;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A null canExecute counts as true, because null != false.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute?.Invoke() != false;

        public async void Execute(object parameter)
        {
            // CompareExchange sets the flag from 0 to 1 and returns the old value. A non-zero
            // result means another run holds the flag, so this tap is dropped, not queued.
            if (!CanExecute(parameter) || Interlocked.CompareExchange(ref LockField, 1, 0) != 0)
            {
                return;
            }

            try
            {
                // With ConfigureAwait(true), the continuation, and so the release in finally, runs
                // on the captured context.
                await _execute(parameter).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                AnalyticsService.TrackError(ex);
            }
            finally
            {
                Release();
            }
        }

        /// <summary>
        /// This ref return picks which int the Interlocked calls act on: the static field shared by
        /// all global commands, or this instance's own field.
        /// </summary>
        private ref int LockField => ref _isGlobal ? ref _globalLock : ref _localLock;

        private void Release()
        {
            if (_delay <= 0)
            {
                Interlocked.Exchange(ref LockField, 0);
                return;
            }

            // Returning false makes the timer fire once, and taps are still dropped until it does.
            // Example: with a 300 ms delay, taps are ignored for 300 ms after the task ends.
            Device.StartTimer(TimeSpan.FromMilliseconds(_delay), () =>
            {
                Interlocked.Exchange(ref LockField, 0);
                return false;
            });
        }
    }
}

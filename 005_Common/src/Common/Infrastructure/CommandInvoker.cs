/*
 * Debounces a command on the Xamarin.Forms timer. Each call takes a new generation number and
 * starts a one-shot timer. When a timer fires, it does nothing unless its number is still the
 * latest.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Common.Infrastructure
{
    /// <summary>
    ///  Runs a command once calls stop coming for the delay: each call starts the wait again.
    /// </summary>
    public class CommandInvoker
    {
        private readonly ICommand _command;
        private readonly int _delay;
        private readonly Action _onInvoking;
        private readonly Action _onInvoked;
        private int _generation;

        public CommandInvoker(ICommand command, int delay, Action onInvoking = null, Action onInvoked = null)
        {
            _command = command ?? throw new ArgumentNullException(nameof(command));
            _delay = delay;
            _onInvoking = onInvoking;
            _onInvoked = onInvoked;
        }

        public void InvokeAsync()
        {
            // Example with a 500 ms delay: calls at 0 and 200 ms take generations 1 and 2. The
            // first timer fires at 500, sees 2 and skips. The second fires at 700 and runs
            // onInvoking, the command with a null parameter, then onInvoked.
            int generation = ++_generation;
            Device.StartTimer(TimeSpan.FromMilliseconds(_delay), () =>
            {
                if (generation == _generation)
                {
                    _onInvoking?.Invoke();
                    _command.Execute(null);
                    _onInvoked?.Invoke();
                }

                return false;
            });
        }
    }
}

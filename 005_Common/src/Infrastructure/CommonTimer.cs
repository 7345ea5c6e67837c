/*
 * Polls the local clock once per second from StartTimer until StopTimer disposes the timer, and
 * raises OnMinuteChanged whenever the minute differs from the previous check.
 */
using System;
using System.Threading;
using Timer = System.Threading.Timer;

namespace Common.Infrastructure
{
    public class CommonTimer
    {
        private Timer _timer;

        public event EventHandler OnMinuteChanged;

        public void StartTimer()
        {
            var previousMinute = DateTime.Now.Minute;
            _timer = new Timer(
                state =>
                {
                    var currentMinute = DateTime.Now.Minute;
                    // Only the minute field is compared: 10:59:59 followed by 11:00:00 gives 59
                    // against 0, so the event fires once.
                    if (previousMinute != currentMinute)
                    {
                        OnMinuteChanged?.Invoke(this, null);
                        previousMinute = currentMinute;
                    }
                },
                null,
                0,
                1000
            );
        }

        /// <summary>
        /// Needs an earlier StartTimer call, because _timer is only assigned there.
        /// </summary>
        public void StopTimer()
        {
            _timer.Dispose();
        }
    }
}

using System;
using System.Threading.Tasks;
using Common.Infrastructure.AppState;
using Common.Services;

namespace Common.Infrastructure.Extensions
{
    public static class TaskExtensions
    {
        /// <summary>
        /// Waits up to duration ms on a pool thread. On timeout it returns default(T) while the
        /// task keeps running; the continuation reads Exception so a fault is observed.
        /// </summary>
        public static Task<T> StartNewWithTimeout<T>(this Task<T> task, int duration) => Task.Run(() =>
        {
            if (!task.ContinueWith(t =>
            {
                _ = t.Exception;
            }, TaskScheduler.Current).Wait(duration))
            {
                return default(T);
            }

            return task.Result;
        });

        public static async Task<T> MinExecutionTime<T>(this Task<T> task, int duration)
        {
            if (task is null)
            {
                throw new ArgumentNullException(nameof(task));
            }

            // The result comes no sooner than duration ms, and a faulted task's exception is
            // rethrown at the await.
            await Task.WhenAll(task, Task.Delay(duration)).ConfigureAwait(false);
            return await task.ConfigureAwait(false);
        }
    }
}

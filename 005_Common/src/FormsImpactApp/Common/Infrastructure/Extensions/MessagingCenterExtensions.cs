/*
 * Message payload: an argument plus an optional completion source the receiver completes.
 */
using System.Threading.Tasks;

namespace Common.Infrastructure.Extensions
{
    public class NotificationArguments<T>
    {
        public TaskCompletionSource<bool> TaskCompletionSource { get; set; }

        public T Argument { get; set; }
    }
}

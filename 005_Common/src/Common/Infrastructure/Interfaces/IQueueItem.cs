/*
 * A queued job with a long Id and an async Execute that returns a bool.
 */
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces
{
    public interface IQueueItem
    {
        long Id { get; }

        Task<bool> Execute();
    }
}

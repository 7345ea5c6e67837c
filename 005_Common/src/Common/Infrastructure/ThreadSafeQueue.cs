/*
 * A first-in, first-out queue of items that locks around each operation and ignores items whose Id
 * is already queued. Dequeue and Peek return null instead of throwing when the queue is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure
{
    public class ThreadSafeQueue
    {
        private readonly object _syncObject;
        private readonly Queue<IQueueItem> _queue;

        public ThreadSafeQueue()
        {
            _queue = new Queue<IQueueItem>();
            _syncObject = new object();
        }

        /// <summary>
        /// Count reads the queue without taking the lock.
        /// </summary>
        public virtual int Count => _queue.Count;

        public virtual void Enqueue(IQueueItem item)
        {
            lock (_syncObject)
            {
                // Because duplicates are never added, at most one item can match, so
                // SingleOrDefault does not throw here; the Id check is linear in queue length.
                var isExist = _queue.SingleOrDefault(x => x.Id == item.Id);
                if (isExist == null)
                {
                    _queue.Enqueue(item);
                }
            }
        }

        public IQueueItem Dequeue()
        {
            IQueueItem item = null;
            lock (_syncObject)
            {
                if (_queue.Any())
                {
                    item = _queue.Dequeue();
                }
            }

            return item;
        }

        public IQueueItem Peek()
        {
            IQueueItem item = null;
            lock (_syncObject)
            {
                if (_queue.Any())
                {
                    item = _queue.Peek();
                }
            }

            return item;
        }

        public void Clear()
        {
            lock (_syncObject)
            {
                if (_queue.Any())
                {
                    _queue.Clear();
                }
            }
        }
    }
}

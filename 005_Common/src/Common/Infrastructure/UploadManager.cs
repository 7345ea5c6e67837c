/*
 * Runs queued upload items one at a time on a single background task shared by all callers.
 * UploadAsync enqueues an item and starts the worker only when none is running, so concurrent
 * callers get the same task. The worker returns true when the queue empties. After the first item
 * whose Execute returns false, it clears the rest and returns false.
 */
using Common.Infrastructure.Interfaces;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Infrastructure
{
    public static class UploadManager
    {
        private static readonly object _isUploadingSyncObject = new object();
        private static readonly ThreadSafeQueue _threadSafeQueue = new ThreadSafeQueue();
        private static bool _isUploading;
        private static Task<bool> _uploadTask;

        /// <summary>
        /// Starts signaled, so TerminateUploads does not block when no worker has run; the worker
        /// resets it on start and sets it on every exit.
        /// </summary>
        private static AutoResetEvent _stoppingUploadEvent = new AutoResetEvent(true);

        public static bool IsUploading => _isUploading;

        public static int ItemsInQueue => _threadSafeQueue.Count;

        public static Task<bool> UploadAsync(IQueueItem item)
        {
            bool isFirstUpload;
            Task<bool> uploadTask;
            lock (_isUploadingSyncObject)
            {
                isFirstUpload = !_isUploading;
                _isUploading = true;
                _threadSafeQueue.Enqueue(item);

                if (isFirstUpload)
                {
                    _uploadTask = Task.Run(StartUploadingAsync);
                }

                uploadTask = _uploadTask;
            }

            return uploadTask;
        }

        public static void TerminateUploads()
        {
            SetIsUploading(false);
            _threadSafeQueue.Clear();
            _stoppingUploadEvent.WaitOne();
            // Sets the event again so the next termination call does not wait.
            _stoppingUploadEvent.Set();
        }

        private static async Task<bool> StartUploadingAsync()
        {
            _stoppingUploadEvent.Reset();
            bool result = true;
            IQueueItem item;
            while (result && _isUploading)
            {
                // Items are peeked and dequeued only after Execute, so an item with the same Id
                // cannot be queued again while it runs.
                item = _threadSafeQueue.Peek();
                if (item != null)
                {
                    result = await item.Execute().ConfigureAwait(false);
                    _threadSafeQueue.Dequeue();
                }
                else
                {
                    lock (_isUploadingSyncObject)
                    {
                        // Rechecked under the same lock UploadAsync uses, so an item enqueued just
                        // after the empty peek is picked up instead of being left without a
                        // worker.
                        if (_threadSafeQueue.Peek() != null)
                        {
                            continue;
                        }
                        _uploadTask = null;
                        _isUploading = false;
                    }
                    result = true;
                    _stoppingUploadEvent.Set();
                    return result;
                }
            }

            lock (_isUploadingSyncObject)
            {
                _uploadTask = null;
                _threadSafeQueue.Clear();
                SetIsUploading(false);
            }
            _stoppingUploadEvent.Set();
            return result;
        }

        private static void SetIsUploading(bool value)
        {
            lock (_isUploadingSyncObject)
            {
                _isUploading = value;
            }
        }
    }
}

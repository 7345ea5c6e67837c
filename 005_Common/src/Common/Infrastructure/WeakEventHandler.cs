/*
 * Wraps an event callback so that the event holds only a weak reference to the callback's target;
 * subscribe with Handler.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace Common.Infrastructure
{
    [DebuggerNonUserCode]
    public sealed class WeakEventHandler<TEventArgs> where TEventArgs : EventArgs
    {
        private readonly MethodInfo _method;
        private readonly WeakReference _targetReference;

        public WeakEventHandler(EventHandler<TEventArgs> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            _method = callback.GetMethodInfo();
            // A static-method callback has a null Target, so Handler never invokes it.
            _targetReference = new WeakReference(callback.Target, true);
        }

        [DebuggerNonUserCode]
        public void Handler(object sender, TEventArgs e)
        {
            var target = _targetReference.Target;
            if (target != null)
            {
                // A delegate is rebuilt on each call from the stored method and the target, if
                // that target is still alive.
                var callback = (Action<object, TEventArgs>)_method.CreateDelegate(typeof(Action<object, TEventArgs>), target);
                callback?.Invoke(sender, e);
            }
        }
    }
}

/*
 * Animates a view's HeightRequest from its current value to a target and exposes completion as a
 * Task.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Common.UI.Extensions
{
    public static class ViewAnimationExtensions
    {
        public static Task<bool> HeightRequestTo(this VisualElement view, double height, uint length = 250, Easing easing = null)
        {
            if (view is null)
            {
                throw new ArgumentNullException(nameof(view));
            }

            easing = easing ?? Easing.Linear;

            var tcs = new TaskCompletionSource<bool>();
            // The animation step holds only a weak reference, so a view collected mid-animation
            // simply stops being updated.
            var weakView = new WeakReference<VisualElement>(view);

            // ReSharper disable once ObjectCreationAsStatement
            new Animation(h =>
            {
                if (weakView.TryGetTarget(out VisualElement v))
                {
                    v.HeightRequest = h;
                }
            }, view.HeightRequest, height, easing).Commit(view, nameof(HeightRequestTo), 16, length, null, (f, a) => tcs.SetResult(a));

            // The task completes from Commit's finished callback, with true if the animation was
            // cancelled; it ticks every 16 ms over length milliseconds, 250 by default.
            return tcs.Task;
        }
    }
}

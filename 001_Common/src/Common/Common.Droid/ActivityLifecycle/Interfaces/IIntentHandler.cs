/*
 * Contract for the Android entry point that reacts to incoming intents.
 */
using Android.Content;

namespace Common.Droid.ActivityLifecycle.Interfaces
{
    public interface IIntentHandler
    {
        void Handle(Intent intent);
    }
}

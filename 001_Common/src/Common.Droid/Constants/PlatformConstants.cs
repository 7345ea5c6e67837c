/*
 * Exposes one shared constant string key, google.message_id, for Android code.
 */
namespace Common.Droid
{
    public static class PlatformConstants
    {
        public static readonly string GoogleMessageIdBundleKey = "google.message_id";
    }
}

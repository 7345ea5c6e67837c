using System.Net.Http;
using Android.Content;
using Android.Net;
using Common.Enums;
using Java.Net;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
namespace Common.Droid
{
    public static class PlatformConstants
    {
        public static readonly string GoogleMessageIdBundleKey = "google.message_id";
    }
}

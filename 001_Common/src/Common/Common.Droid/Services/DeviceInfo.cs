/*
 * Answers device and app questions for shared code on Android, mostly from the Build class, the
 * package manager and the display metrics of the application context. Version and build number
 * both come from the package version name, which GetFullVersion reads and the two public methods
 * split differently. Split view and safe area insets are fixed values here.
 */
using System;

using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Util;

using Android.Content.PM;

using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;

using Xamarin.Forms;

using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(Common.Droid.DependencyService.DeviceInfo))]

namespace Common.Droid.DependencyService
{
    /// <inheritdoc />
    public class DeviceInfo : IDeviceInfo
    {
        /// <inheritdoc />
        public bool IsActualOsVersion => Build.VERSION.SdkInt >= BuildVersionCodes.R;

        /// <inheritdoc />
        public bool IsSplitView => false;

        private static Context AndroidAppContext => Android.App.Application.Context;

        /// <inheritdoc />
        public string GetDeviceName()
        {
            return Build.Model;
        }
        
        /// <inheritdoc />
        public string GetDeviceOSVersion()
        {
            return Build.VERSION.Release;
        }

        /// <inheritdoc />
        public string GetApplicationVersion()
        {
            // Takes the text before the first space, e.g. version name "2.4.1 (310)" gives
            // "2.4.1".
            return GetFullVersion().Split(' ')[0];
        }

        /// <inheritdoc />
        public string GetBuildNumber()
        {
            // Splits on both parentheses, so "2.4.1 (310)" becomes ["2.4.1 ", "310", ""] and
            // element 1 is "310". A version name without "(" leaves only one element, and the
            // index fails.
            return GetFullVersion().Split('(', ')')[1];
        }

        /// <inheritdoc />
        public string GetDeviceId()
        {
            return Settings.Secure.GetString(AndroidAppContext.ContentResolver, Settings.Secure.AndroidId);
        }

        /// <inheritdoc />
        public Xamarin.Forms.Size GetScreenSize()
        {
            var displayMetrics = AndroidAppContext.Resources.DisplayMetrics;

            // Converts pixels to density-independent units, e.g. 1080 px wide at density 3 gives
            // 360.
            return new Xamarin.Forms.Size
            {
                Width = displayMetrics.WidthPixels / displayMetrics.Density,
                Height = displayMetrics.HeightPixels / displayMetrics.Density
            };
        }

        public float FontScalingFactor
        {
            get
            {
                var displayMetrics = Plugin.CurrentActivity.CrossCurrentActivity.Current?.Activity?.Resources?.DisplayMetrics;

                // With no current activity, the factor falls back to 1, which means unscaled text.
                if (displayMetrics == null)
                    return 1;
                
                // Scaled density includes the user's font size setting, e.g. 3.3 / 3 gives 1.1.
                return displayMetrics.ScaledDensity / displayMetrics.Density;
            }
        }
        
        /// <inheritdoc />
        public void OpenUri(Uri uri)
        {
            if(uri == null)
            {
                throw new ArgumentException(ExceptionResources.CannotOpenUri);
            }

            // The System.Uri is reparsed from its string form into an Android Uri for the view
            // intent.
            using (var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.ToString())))
            {                    
                MainApplication.GetCurrentActivity()?.StartActivity(intent);
            }
        }

        public bool IsDeviceGreaterThanIphone8()
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public Thickness GetSafeAreaInsets()
        {
            return new Thickness(0);
        }

        private static string GetFullVersion()
        {
            // Zero flags request only basic package info, which is enough for VersionName.
            return AndroidAppContext.PackageManager.GetRelatedToSDKPackageInfo(AndroidAppContext.PackageName, 0).VersionName;
        }
    }
}

using System;

using Android;
using Android.Content.PM;
using Android.OS;

namespace Common.Droid
{
    /// <summary>
    /// Extension methods class used for <see cref="PackageManager"/> instance
    /// </summary>
    public static class PackageManagerExtension
    {
        /// <summary>
        /// Extension method used for getting application version on own OS version
        /// </summary>
        /// <param name="manager">Native application package information</param>
        /// <param name="packageName">Application package name</param>
        /// <param name="packageInfoFlag">Package information</param>
        public static PackageInfo GetRelatedToSDKPackageInfo
            (
                this PackageManager manager,
                string packageName,
                PackageInfoFlags packageInfoFlag
            )
        {
            _ = manager ?? throw new ArgumentNullException(nameof(manager));

            return Build.VERSION.SdkInt is >= BuildVersionCodes.Tiramisu
                ? manager.GetPackageInfo(packageName, PackageManager.PackageInfoFlags.Of((long)packageInfoFlag))
                : manager.GetPackageInfo(packageName, packageInfoFlag);
        }
    }
}

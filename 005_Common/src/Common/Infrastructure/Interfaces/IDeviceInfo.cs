using System;
using Xamarin.Forms;

namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    ///  What the app reads of the device; the platform hands it to DependencyService.
    /// </summary>
    public interface IDeviceInfo
    {
        bool IsActualOsVersion { get; }

        bool IsSplitView { get; }

        float FontScalingFactor { get; }

        string GetDeviceName();

        string GetDeviceOSVersion();

        string GetApplicationVersion();

        string GetBuildNumber();

        string GetDeviceId();

        Size GetScreenSize();

        void OpenUri(Uri uri);

        bool IsDeviceGreaterThanIphone8();

        Thickness GetSafeAreaInsets();
    }
}

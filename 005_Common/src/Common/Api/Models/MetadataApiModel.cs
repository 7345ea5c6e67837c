/*
 * Device and app metadata posted when registering a device for push. The constructor fills every
 * get-only property once, from app state, the Xamarin.Forms Device and services obtained through
 * DependencyService. A missing IDeviceInfo leaves both version fields null. A missing notification
 * service or token gives an empty FirebaseCloudMessagingToken.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Services.Interfaces;

namespace Common.Api.Models
{
    public class MetadataApiModel
    {
        public string ApplicationName { get; }
        public string ApplicationVersion { get; }

        public string DevicePlatform { get; }
        public string DevicePlatformVersion { get; }

        public string FirebaseCloudMessagingToken { get; }

        public MetadataApiModel()
        {
            var deviceInfoSerivce = DependencyService.Get<IDeviceInfo>();
            var notificationService = DependencyService.Resolve<INotificationService>();

            ApplicationName = Infrastructure.AppState.BaseAppSettings.ApplicationName;
            ApplicationVersion = deviceInfoSerivce?.GetApplicationVersion();
            // Upper-cased with the invariant culture, so "iOS" becomes "IOS" whatever the device
            // locale.
            DevicePlatform = Device.RuntimePlatform.ToUpper(CultureInfo.InvariantCulture);
            DevicePlatformVersion = deviceInfoSerivce?.GetDeviceOSVersion();
            FirebaseCloudMessagingToken = notificationService?.FCMToken ?? string.Empty;
        }
    }
}

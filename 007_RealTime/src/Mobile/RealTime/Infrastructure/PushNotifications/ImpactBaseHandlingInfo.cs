/*
 * Base for push handling infos, adding the platform's Home view model type. Android gets the
 * Android type, and every other platform gets the iOS type rather than an error.
 */
using System;
using Common.Infrastructure.PushNotifications;
using Xamarin.Forms;

namespace RealTime.Infrastructure.PushNotifications
{
    public abstract class ImpactBaseHandlingInfo : BaseHandlingInfo
    {
        protected Type HomeViewModel => Device.RuntimePlatform == Device.Android
            ? typeof(RealTime.ViewModels.Home.Android.HomeViewModel)
            : typeof(RealTime.ViewModels.Home.iOS.HomeViewModel);
    }
}

/*
 * Opens the home screen by pushing the Home view model that matches the running platform, through
 * the navigation service supplied to the constructor. Any platform other than iOS or Android
 * throws.
 */
using System;
using System.Threading.Tasks;
using Common.Attributes;
using Common.Infrastructure.Interfaces;
using Xamarin.Forms;

namespace RealTime.Infrastructure.Navigators
{
    [Home]
    public class HomePageNavigator : INavigator
    {
        /// <summary>
        /// This constructor-supplied service is the one used for the push.
        /// </summary>
        private readonly INavigationService _navigationService;

        public HomePageNavigator(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public async Task ExecuteAsync(INavigationService navigationService)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    await _navigationService.PushAsync<RealTime.ViewModels.Home.iOS.HomeViewModel>().ConfigureAwait(false);
                    break;
                case Device.Android:
                    await _navigationService.PushAsync<RealTime.ViewModels.Home.Android.HomeViewModel>().ConfigureAwait(false);
                    break;
                default:
                    // There is no fallback view model for other platforms, so the exception
                    // reaches the caller of ExecuteAsync.
                    throw new NotImplementedException("Not implemented for " + Device.RuntimePlatform);
            }
        }
    }
}

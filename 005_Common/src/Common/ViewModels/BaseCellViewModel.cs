/*
 * Base view model for list cells. It holds navigation and dialog services for subclasses and lets
 * a cell record a new row height, optionally notifying a listener on the main thread.
 */
using System;
using Common.Infrastructure.Interfaces;
using AutoMapper;
using Xamarin.Forms;
namespace Common.ViewModels
{
    public class BaseCellViewModel : BaseViewModel
    {
        /// <summary>
        /// IgnoreMap makes AutoMapper skip these view-state properties when it maps data onto a
        /// cell.
        /// </summary>
        [IgnoreMap] public double RequestedHeight { get; private set; }

        [IgnoreMap] public Action<double> OnRequestedHeightChanged { get; set; }

        [IgnoreMap] public bool UseSelectionStyle { get; set; }

        protected INavigationService NavigationService { get; private set; }
        protected IDialogService DialogService { get; private set; }

        public BaseCellViewModel(IDialogService dialogService, INavigationService navigationService)
        {
            NavigationService = navigationService;
            DialogService = dialogService;
            // Setup matter for iOS
            // See https://bugzilla.xamarin.com/show_bug.cgi?id=44655 and https://bugzilla.xamarin.com/show_bug.cgi?id=43956 for more info
            RequestedHeight = -2;
            UseSelectionStyle = false;
        }

        /// <summary>
        /// The height is always stored. The callback runs only when withReloadingRow is true,
        /// receives the height passed in, and is skipped if no listener is set.
        /// </summary>
        public void SetRequestedHeight(double height, bool withReloadingRow = false)
        {
            RequestedHeight = height;

            if (withReloadingRow)
                Device.BeginInvokeOnMainThread(() => { OnRequestedHeightChanged?.Invoke(height); });
        }
    }
}

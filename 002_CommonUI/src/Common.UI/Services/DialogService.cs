/*
 * Shows alerts and action sheets on the current Xamarin.Forms application's MainPage. Each method
 * wraps the page call in an async delegate, hands it to DeviceExtensions.InvokeOnMainThread, and
 * awaits the returned Task so the caller gets the user's choice.
 */
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Common.UI.Services
{
    public class DialogService : IDialogService
    {
        public async Task DisplayAlert(string warningTitle, string message, string okButton)
        {
            await DeviceExtensions.InvokeOnMainThread(async () =>
            {
                // ConfigureAwait(false) lets the continuation resume off the captured context,
                // since no UI work follows it.
                await Application.Current.MainPage.DisplayAlert(warningTitle,
                message, okButton).ConfigureAwait(continueOnCapturedContext: false);
            }).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// The result is true when the user taps yesButton and false when they tap noButton.
        /// </summary>
        public async Task<bool> DisplayAlert(string warningTitle, string message, string yesButton, string noButton)
        {
            var result = await DeviceExtensions.InvokeOnMainThread(async () =>
            {
                var answer = await Application.Current.MainPage.DisplayAlert(warningTitle,
                message, yesButton, noButton).ConfigureAwait(continueOnCapturedContext: false);

                return answer;
            }).ConfigureAwait(continueOnCapturedContext: false);

            return result;

        }

        public async Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var result = await DeviceExtensions.InvokeOnMainThread(async () =>
            {
                // The result is the text of the button the user tapped.
                var choice = await Application.Current.MainPage.DisplayActionSheet(title, cancel, destruction, buttons).ConfigureAwait(continueOnCapturedContext: false);
                return choice;
            }).ConfigureAwait(continueOnCapturedContext: false);

            return result;
        }
    }
}

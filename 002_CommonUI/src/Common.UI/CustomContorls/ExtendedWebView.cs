/*
 * Extends the Forms WebView with a PageLoaded event, a page-loaded command the owner binds in, and
 * two commands the view pushes back out to the binding context for stopping loads and reporting
 * connection errors.
 */
using System;
using System.Windows.Input;
using Common.Helpers;
using Xamarin.Forms;

namespace Common.UI.CustomContorls
{
    public class ExtendedWebView : WebView
    {
        public event EventHandler<string> PageLoaded;

        public Command<string> PageLoadedCommand
        {
            get => (Command<string>)GetValue(PageLoadedCommandProperty);
            set => SetValue(PageLoadedCommandProperty, value);
        }

        public ICommand StopLoadingCommand
        {
            get => (ICommand)GetValue(StopLoadingCommandProperty);
            set => SetValue(StopLoadingCommandProperty, value);
        }

        public ICommand ConnectionErrorOccuredCommand
        {
            get => (ICommand)GetValue(ConnectionErrorOccuredCommandProperty);
            set => SetValue(ConnectionErrorOccuredCommandProperty, value);
        }

        public void ClearWebView()
        {
            Source = new UrlWebViewSource { Url = "about:blank" };
        }

        /// <summary>
        /// Raises PageLoaded with the page content; it does not execute PageLoadedCommand, and
        /// subclasses can override it to add behaviour.
        /// </summary>
        public virtual void OnPageLoaded(string pageContent)
        {
            PageLoaded?.Invoke(this, pageContent);
        }



        public static readonly BindableProperty PageLoadedCommandProperty = BindingHelper.Create<ExtendedWebView, Command<string>>(nameof(PageLoadedCommand), null, default);
        /// <summary>
        /// OneWayToSource means the view supplies these command values and the binding writes them
        /// to the view model, not the other way round.
        /// </summary>
        public static readonly BindableProperty StopLoadingCommandProperty = BindingHelper.Create<ExtendedWebView, ICommand>(nameof(StopLoadingCommand), null, default, BindingMode.OneWayToSource);
        public static readonly BindableProperty ConnectionErrorOccuredCommandProperty = BindingHelper.Create<ExtendedWebView, ICommand>(nameof(ConnectionErrorOccuredCommand), null, default, BindingMode.OneWayToSource);
    }
}

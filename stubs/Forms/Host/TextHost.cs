// Stand-in for the device's screen and touch: the text host. It runs the app on the main-thread queue, reads
// commands from its input and, once the app is idle, prints the current page as text: one line per visible
// element in tree order, indented under the element that holds it, with its text or value; list rows from
// their templates; the elements that can be tapped, typed into or picked numbered [n]; an open alert or action
// sheet with its buttons. What the app hands to the device is printed as one line when it happens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

namespace Xamarin.Forms.Internals
{
    public static class TextHost
    {
        const string Help = "commands: show | tap n | long n | type n TEXT | pick n VALUE | answer TEXT | back | menu | swipe left|right | sleep | resume | quit";

        static readonly object OutputLock = new object();
        static int _httpInFlight;
        static IReadOnlyDictionary<string, Func<string, string>> _deviceCommands;

        /// <summary>
        ///  Runs the app until the input ends or says quit: <paramref name="start"/> plays the system's start of
        ///  the app, <paramref name="sleep"/> and <paramref name="resume"/> its going to the background and back;
        ///  <paramref name="deviceCommands"/> are what else the device does, each run on the main thread with the
        ///  rest of its command line, returning null when done or else what went wrong.
        /// </summary>
        public static void Run(TextReader input, TextWriter output, Action start, Action sleep, Action resume, IReadOnlyDictionary<string, Func<string, string>> deviceCommands)
        {
            _deviceCommands = deviceCommands;
            WatchHttp();
            StandInDevice.Handling += line => Write(output, "» " + line);
            MainThreadQueue.UnhandledException += exception => Write(output, "! " + exception.GetBaseException().Message);

            OnMain(start);
            WaitForIdle();

            Screen screen = null;
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                    continue;
                var (command, argument) = Split(line);
                if (command == "quit")
                    break;

                screen = screen ?? OnMain(Screen.Take);
                string error = null;
                switch (command)
                {
                    case "show":
                        break;
                    case "sleep":
                        OnMain(sleep);
                        break;
                    case "resume":
                        OnMain(resume);
                        break;
                    default:
                        error = OnMain(() => Act(screen, command, argument));
                        break;
                }

                if (error != null)
                {
                    Write(output, error);
                    continue;
                }

                WaitForIdle();
                screen = OnMain(Screen.Take);
                Write(output, screen.Text);
            }

            OnMain(sleep);
            WaitForIdle();
        }

        static string Act(Screen screen, string command, string argument)
        {
            if (_deviceCommands.TryGetValue(command, out var deviceCommand))
                return deviceCommand(argument);
            if (command != "answer" && Alerts.Pending.Any())
                return "an alert is open: answer it first";
            switch (command)
            {
                case "back":
                    if (!Application.Current.MainPage?.SendBackButtonPressed() ?? true)
                        StandInDevice.Report("home screen: the app goes to the background");
                    return null;
                case "menu":
                    var flyout = Screen.Flyout();
                    if (flyout == null)
                        return "there is no side menu here";
                    flyout.IsPresented = !flyout.IsPresented;
                    return null;
                case "swipe":
                    return Swipe(argument == "right" ? -1 : argument == "left" ? 1 : 0);
                case "answer":
                    var alert = Alerts.Pending.LastOrDefault();
                    if (alert == null)
                        return "no alert is open";
                    var answer = alert.Answers.FirstOrDefault(a => string.Equals(a, argument, StringComparison.OrdinalIgnoreCase));
                    if (answer == null)
                        return $"the alert has no button \"{argument}\"";
                    alert.Answer(answer);
                    return null;
                case "tap":
                case "long":
                case "type":
                case "pick":
                    var (number, rest) = Split(argument);
                    if (!int.TryParse(number, out var n) || !screen.Targets.TryGetValue(n, out var target))
                        return $"no element [{number}] on the screen";
                    return command == "tap" ? Tap(target)
                        : command == "long" ? LongTap(target)
                        : command == "type" ? Type(target, rest)
                        : Pick(target, rest);
                default:
                    return Help + string.Concat(_deviceCommands.Keys.Select(name => " | " + name));
            }
        }

        static string Tap(object target)
        {
            switch (target)
            {
                case Button button:
                    button.SendClicked();
                    return null;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    return null;
                case (ListView list, ListRow row):
                    list.NotifyRowTapped(row);
                    return null;
                case ListView refreshing:
                    refreshing.BeginRefresh();
                    return null;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return null;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        recognizer.SendTapped(view);
                    return null;
                default:
                    return "that element can't be tapped; use type or pick";
            }
        }

        static string LongTap(object target)
        {
            var element = target is (ListView, ListRow row) ? (object)row.Cell : target;
            var command = element?.GetType().GetProperty("LongTapCommand")?.GetValue(element) as ICommand;
            if (command == null)
                return "that element has no long press";
            var parameter = element.GetType().GetProperty("LongTapCommandParameter")?.GetValue(element);
            if (command.CanExecute(parameter))
                command.Execute(parameter);
            return null;
        }

        static string Type(object target, string text)
        {
            switch (target)
            {
                case InputView input:
                    // The whole text is set in one change and Completed is raised at once. On a
                    // device, Text changes as each key is typed, and Completed comes only when the
                    // user finishes with the return key.
                    input.Text = text;
                    input.SendCompleted();
                    return null;
                default:
                    return "that element takes no text";
            }
        }

        static string Pick(object target, string value)
        {
            switch (target)
            {
                case Picker picker:
                    var index = picker.DisplayItems.IndexOf(picker.DisplayItems.FirstOrDefault(item => string.Equals(item, value, StringComparison.OrdinalIgnoreCase)));
                    if (index < 0)
                        return $"the picker has no item \"{value}\"";
                    picker.SelectedIndex = index;
                    return null;
                case DatePicker datePicker:
                    if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        return $"\"{value}\" is not a date (yyyy-mm-dd)";
                    datePicker.Date = date.Date;
                    return null;
                case Switch toggle:
                    toggle.IsToggled = value == "on";
                    return null;
                default:
                    return "that element can't be picked";
            }
        }

        static string Swipe(int step)
        {
            if (step == 0)
                return "swipe left or swipe right";
            var page = Screen.CurrentPage(false);
            if (page is CarouselPage carousel)
            {
                var index = carousel.Children.IndexOf(carousel.CurrentPage) + step;
                if (index >= 0 && index < carousel.Children.Count)
                    carousel.CurrentPage = carousel.Children[index];
                return null;
            }

            var swipeable = Screen.Visible(page).FirstOrDefault(element => element is CarouselView
                || element.GetType().GetProperty("SelectedItemIndex")?.PropertyType == typeof(int));
            if (swipeable == null)
                return "nothing here can be swiped";
            // a carousel of views, or a row of cards in a horizontal scroll view; either stops at its ends
            var property = swipeable is CarouselView ? swipeable.GetType().GetProperty(nameof(CarouselView.Position)) : swipeable.GetType().GetProperty("SelectedItemIndex");
            var count = swipeable is CarouselView carouselView ? carouselView.Count
                : Screen.Visible(swipeable).OfType<ScrollView>().FirstOrDefault()?.Content is Layout<View> cards ? cards.Children.Count : 0;
            var next = (int)property.GetValue(swipeable) + step;
            if (next >= 0 && next < count)
                property.SetValue(swipeable, next);
            return null;
        }

        // The app is idle when nothing has been queued or running on the main thread or the thread pool, no short
        // timer is pending and no HTTP request is on its way, for a moment long enough to cover the hand-over from
        // one piece of work to its continuation.
        static void WaitForIdle()
        {
            var deadline = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (deadline.Elapsed < TimeSpan.FromSeconds(30) && quiet.Elapsed < TimeSpan.FromMilliseconds(200))
            {
                Thread.Sleep(10);
                ThreadPool.GetMaxThreads(out var maxThreads, out _);
                ThreadPool.GetAvailableThreads(out var availableThreads, out _);
                if (!MainThreadQueue.IsIdle || Device.PendingShortTimers > 0 || Volatile.Read(ref _httpInFlight) > 0
                    || ThreadPool.PendingWorkItemCount > 0 || maxThreads > availableThreads)
                    quiet.Restart();
            }
        }

        // Counts the HTTP requests on their way, from the HttpClient's diagnostics.
        static void WatchHttp()
        {
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(pair =>
                    {
                        if (pair.Key == "System.Net.Http.HttpRequestOut.Start")
                            Interlocked.Increment(ref _httpInFlight);
                        else if (pair.Key == "System.Net.Http.HttpRequestOut.Stop")
                            Interlocked.Decrement(ref _httpInFlight);
                    }), name => true);
            }));
        }

        static T OnMain<T>(Func<T> function)
        {
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                MainThreadQueue.Post(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception exception)
                    {
                        error = exception;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }

            if (error != null && typeof(T) == typeof(string))
                return (T)(object)("! " + error.GetBaseException().Message);
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            return result;
        }

        static void OnMain(Action action) => OnMain<object>(() =>
        {
            action();
            return null;
        });

        static (string, string) Split(string text)
        {
            var space = text.IndexOf(' ');
            return space < 0 ? (text, string.Empty) : (text.Substring(0, space), text.Substring(space + 1).Trim());
        }

        static void Write(TextWriter output, string text)
        {
            lock (OutputLock)
            {
                output.WriteLine(text);
                output.Flush();
            }
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> _next;

            public Observer(Action<T> next) => _next = next;

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            public void OnNext(T value) => _next(value);
        }
    }
}

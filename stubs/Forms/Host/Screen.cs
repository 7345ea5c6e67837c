// Stand-in for the device's screen: the current page of the app as text, for the text host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace Xamarin.Forms.Internals
{
    /// <summary>The current page as lines of text, and what each number [n] on it stands for.</summary>
    public sealed class Screen
    {
        readonly StringBuilder _text = new StringBuilder();

        Screen()
        {
        }

        public string Text => _text.ToString().TrimEnd();

        public IDictionary<int, object> Targets { get; } = new Dictionary<int, object>();

        /// <summary>The page on top: a modal page, a navigation page's current page, a flyout's detail (or the flyout when open).</summary>
        public static Page CurrentPage(bool throughCarousel = true)
        {
            var page = Application.Current?.ModalStack.LastOrDefault() ?? Application.Current?.MainPage;
            while (true)
            {
                switch (page)
                {
                    case NavigationPage navigation when navigation.CurrentPage != null:
                        page = navigation.CurrentPage;
                        break;
                    case FlyoutPage flyout when (flyout.IsPresented ? flyout.Flyout : flyout.Detail) != null:
                        page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                        break;
                    case CarouselPage carousel when throughCarousel && carousel.CurrentPage != null:
                        page = carousel.CurrentPage;
                        break;
                    default:
                        return page;
                }
            }
        }

        /// <summary>The flyout page that holds the current page, if any.</summary>
        public static FlyoutPage Flyout()
        {
            Element element = CurrentPage();
            while (element != null && !(element is FlyoutPage))
                element = element.Parent;
            return element as FlyoutPage;
        }

        /// <summary>The visible elements under an element, in tree order.</summary>
        public static IEnumerable<Element> Visible(Element root)
        {
            if (root is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return root;
            foreach (var child in Children(root))
                foreach (var element in Visible(child))
                    yield return element;
        }

        public static Screen Take()
        {
            var screen = new Screen();
            var page = CurrentPage();
            if (page == null)
                return screen;

            var carousel = page.Parent as CarouselPage;
            var title = string.IsNullOrEmpty(page.Title) ? page.GetType().Name.Split('`')[0] : page.Title;
            screen.Line(0, carousel == null ? $"== {title} ==" : $"== {carousel.GetType().Name} {carousel.Children.IndexOf(page) + 1}/{carousel.Children.Count} ==");
            screen.Element(page, 0);

            foreach (var alert in Alerts.Pending)
            {
                screen.Line(0, "+-- " + (alert.IsActionSheet ? "choose" : "alert") + (string.IsNullOrEmpty(alert.Title) ? string.Empty : ": " + alert.Title));
                if (!string.IsNullOrEmpty(alert.Message))
                    screen.Line(0, "| " + alert.Message.Replace("\n", "\n| "));
                screen.Line(0, "+-- answer: " + string.Join(" | ", alert.Answers));
            }

            return screen;
        }

        void Element(Element element, int depth)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;

            var text = Describe(element, out var target);
            if (text != null)
            {
                Line(depth, Number(target) + text);
                depth++;
                if (target != null && !(element is ListView) && IsContainer(element))
                {
                    Interactive(element, depth);
                    return;
                }
            }

            if (element is ListView list)
            {
                Rows(list, depth);
                return;
            }

            foreach (var child in Children(element))
                Element(child, depth);
        }

        // Under a tappable container, only what can itself be used gets a line of its own.
        void Interactive(Element container, int depth)
        {
            foreach (var child in Children(container))
            {
                if (child is VisualElement visual && !visual.IsVisible)
                    continue;
                if (Describe(child, out var target) is string text && target != null)
                {
                    Line(depth, Number(target) + text);
                    if (IsContainer(child))
                        Interactive(child, depth + 1);
                }
                else
                    Interactive(child, depth);
            }
        }

        void Rows(ListView list, int depth)
        {
            if (list.Header is View header)
                Element(header, depth);
            if (list.IsPullToRefreshEnabled && list.RefreshCommand != null)
                Line(depth, Number(list) + (list.IsRefreshing ? "(refreshing...)" : "(pull to refresh)"));
            var rows = list.GetRows().Where(row => (row.Cell as ViewCell)?.View?.IsVisible != false).ToList();
            // the one row in another shade than the others (the latest hour, the current location) is marked "* "
            var shades = rows.Where(row => !row.IsGroupHeader).GroupBy(row => Shade((row.Cell as ViewCell)?.View)).ToList();
            var marked = shades.Count == 2 && shades.Min(shade => shade.Count()) == 1 ? shades.First(shade => shade.Count() == 1).Key : null;
            foreach (var row in rows)
            {
                var view = (row.Cell as ViewCell)?.View;
                var summary = row.Cell is TextCell textCell ? Join(textCell.Text, textCell.Detail) : view == null ? Convert.ToString(row.Item, CultureInfo.CurrentCulture) : Summary(view);
                var rowTarget = row.IsGroupHeader ? null : (object)(list, row);
                Line(depth, Number(rowTarget) + (row.IsGroupHeader ? "# " : marked != null && Shade(view) == marked ? "* " : "- ") + summary);
                if (view != null)
                    Interactive(view, depth + 1);
            }

            if (list.Footer is View footer)
                Element(footer, depth);
        }

        // What the line of an element says, and what a number on it would act on; null for no line.
        static string Describe(Element element, out object target)
        {
            target = null;
            switch (element)
            {
                case Label label:
                    target = label.IsEnabled && label.GestureRecognizers.OfType<TapGestureRecognizer>().Any(r => r.Command != null || r.HasHandlers) ? label : null;
                    return NotEmpty(LabelText(label));
                case Button button:
                    target = button.IsEnabled ? button : null;
                    return "(" + (NotEmpty(button.Text) ?? Image(button.ImageSource) ?? (button.BackgroundColor.IsDefault ? null : "colour " + button.BackgroundColor) ?? button.AutomationId ?? "button") + ")" + (button.IsEnabled ? string.Empty : " disabled")
                        + (element.GetType().GetProperty("LongTapCommand")?.GetValue(element) != null ? " long" : string.Empty);
                case ImageButton imageButton:
                    target = imageButton.IsEnabled ? imageButton : null;
                    return "(" + (Image(imageButton.Source) ?? "button") + ")";
                case Entry entry:
                    target = entry.IsEnabled ? entry : null;
                    return Field(entry.Placeholder, entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text);
                case Editor editor:
                    target = editor.IsEnabled ? editor : null;
                    return Field(editor.Placeholder, editor.Text);
                case SearchBar search:
                    target = search.IsEnabled ? search : null;
                    return Field(search.Placeholder ?? "search", search.Text);
                case Switch toggle:
                    target = toggle.IsEnabled ? toggle : null;
                    return toggle.IsToggled ? "[on]" : "[off]";
                case Picker picker:
                    target = picker.IsEnabled ? picker : null;
                    return Field(picker.Title, picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.DisplayItems.Count ? picker.DisplayItems[picker.SelectedIndex] : null)
                        + " of " + string.Join(", ", picker.DisplayItems);
                case DatePicker datePicker:
                    target = datePicker.IsEnabled ? datePicker : null;
                    // Always shows the date as yyyy-MM-dd in the invariant culture and ignores the
                    // picker's Format. On a device, Format sets how the date is shown, which is
                    // the short date pattern "d" by default.
                    return "date: " + datePicker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case ActivityIndicator indicator:
                    return indicator.IsRunning ? "(busy...)" : null;
                case WebView web:
                    return "web page: " + ((web.Source as UrlWebViewSource)?.Url ?? "(html)");
                case OxyPlot.Xamarin.Forms.PlotView plot:
                    return "chart: " + string.Join("; ", plot.Model?.Series.Select(Series) ?? Enumerable.Empty<string>());
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any(r => r.Command != null || r.HasHandlers):
                    target = view.IsEnabled ? view : null;
                    return NotEmpty(Summary(view)) ?? "(" + (view.AutomationId ?? view.GetType().Name) + ")";
                default:
                    return null;
            }
        }

        static Color? Shade(Element element) =>
            element is VisualElement visual && !visual.BackgroundColor.IsDefault ? visual.BackgroundColor
                : element?.LogicalChildren.Select(Shade).FirstOrDefault(shade => shade != null);

        static IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case ContentPage page:
                    return page.Content == null ? Enumerable.Empty<Element>() : new Element[] { page.Content };
                case Page:
                    return Enumerable.Empty<Element>();
                case CarouselView carousel:
                    return carousel.CurrentView == null ? Enumerable.Empty<Element>() : new Element[] { carousel.CurrentView };
                case ListView:
                    return Enumerable.Empty<Element>();
                case Layout<View> cards when cards.Parent is ScrollView { Orientation: ScrollOrientation.Horizontal } scroll
                    && scroll.Parent?.GetType().GetProperty("SelectedItemIndex")?.GetValue(scroll.Parent) is int index:
                    // a row of cards scrolled to its selected one: only that one is in view
                    return cards.Children.Skip(index).Take(1);
                default:
                    return element.LogicalChildren;
            }
        }

        static bool IsContainer(Element element) => !(element is Label || element is Button || element is InputView || element is SearchBar || element is Picker || element is DatePicker || element is Switch);

        static string Summary(Element element) =>
            Join(Visible(element).Select(e => e is Label label ? LabelText(label) : e is Button button ? NotEmpty(button.Text) : e is Image image && IsInteractiveRoot(element) ? Image(image.Source) : null).ToArray());

        static bool IsInteractiveRoot(Element element) => element is View view && view.GestureRecognizers.Count > 0;

        static string LabelText(Label label) => label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(span => span.Text)) : label.Text;

        static string Image(ImageSource source) => source is FileImageSource file && !string.IsNullOrEmpty(file.File) ? "<" + file.File + ">" : null;

        static string Field(string name, string value) => (string.IsNullOrEmpty(name) ? string.Empty : name + ": ") + "\"" + value + "\"";

        static string Series(OxyPlot.Series.Series series) => series switch
        {
            OxyPlot.Series.RectangleBarSeries bars => $"{series.Title} {string.Join(" ", bars.Items.Select(item => (item.Y1 - item.Y0).ToString("0.##", CultureInfo.InvariantCulture)))}",
            OxyPlot.Series.DataPointSeries points => $"{series.Title} {points.Points.Count} points",
            _ => series.Title
        };

        static string NotEmpty(string text) => string.IsNullOrWhiteSpace(text) ? null : text.Replace(Environment.NewLine, " ").Replace("\n", " ").Trim();

        static string Join(params string[] texts) => string.Join(" | ", texts.Select(NotEmpty).Where(text => text != null));

        string Number(object target)
        {
            if (target == null || IsInputTransparent(target as Element, target))
                return string.Empty;
            var n = Targets.Count + 1;
            Targets[n] = target;
            return $"[{n}] ";
        }

        // An input-transparent view takes no touch, nor does what is inside a layout that passes its transparency on.
        static bool IsInputTransparent(Element element, object target) => element != null
            && (element is VisualElement { InputTransparent: true } visual && (visual == target || visual is Layout { CascadeInputTransparent: true })
                || IsInputTransparent(element.Parent, target));

        void Line(int depth, string text)
        {
            foreach (var line in text.Split('\n'))
                _text.Append(' ', depth * 2).AppendLine(line);
        }
    }
}

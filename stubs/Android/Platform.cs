// Stand-in for Xamarin.Forms.Platform.Android (+ FastRenderers, AppCompat): Forms.Init, which finds the
// [assembly: ExportRenderer], [assembly: ExportEffect] and [assembly: Dependency] attributes of the loaded
// assemblies and registers them, the activity that loads the application, the renderer and effect bases with
// the members that renderers override and call, and the colour and font conversions. Renderers are registered
// but not created: the text host shows the Xamarin.Forms elements themselves.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Registrar.RegisterAll(LoadedWith(activity.GetType().Assembly));
            IsInitialized = true;
        }

        // The activity's assembly and every assembly it references, loaded.
        static IEnumerable<Assembly> LoadedWith(Assembly root)
        {
            var found = new Dictionary<string, Assembly>();
            var pending = new Stack<Assembly>(new[] { root });
            while (pending.Count > 0)
            {
                var assembly = pending.Pop();
                if (!found.TryAdd(assembly.FullName, assembly))
                    continue;
                foreach (var name in assembly.GetReferencedAssemblies())
                {
                    if (!found.ContainsKey(name.FullName))
                    {
                        try
                        {
                            pending.Push(Assembly.Load(name));
                        }
                        catch (System.IO.IOException)
                        {
                        }
                    }
                }
            }

            return found.Values;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>Runs a Xamarin.Forms application: its lifecycle follows the activity's.</summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application _application;
        bool _started;
        bool _paused;

        protected void LoadApplication(Application application)
        {
            _application = application;
            Xamarin.Forms.Application.Current = application;
        }

        protected internal override void OnStart()
        {
            base.OnStart();
            if (!_started)
            {
                _started = true;
                _application?.SendStart();
            }
        }

        protected internal override void OnPause()
        {
            base.OnPause();
            _paused = true;
            _application?.MainPage?.SendDisappearing();
            _application?.SendSleep();
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            if (_paused)
            {
                _paused = false;
                _application?.SendResume();
                _application?.MainPage?.SendAppearing();
            }
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement)
            : base(oldElement, newElement)
        {
        }
    }

    public interface IVisualElementRenderer
    {
        AView View { get; }
    }

    public static class Platform
    {
        /// <summary>Elements have no renderers on the stand-in.</summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element) => null;
    }

    public static class VisualElementExtensions
    {
        public static IVisualElementRenderer GetRenderer(this VisualElement element) => Platform.GetRenderer(element);
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Xamarin.Forms.Color color) =>
            new global::Android.Graphics.Color((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
    }

    public static class FontExtensions
    {
        /// <summary>
        /// Only boldness is honoured here; Xamarin.Forms also applies italics and the font family.
        /// </summary>
        public static Typeface ToTypeface(this Font font) => font.FontAttributes.HasFlag(FontAttributes.Bold) ? Typeface.DefaultBold : Typeface.Default;
    }

    public class FormsViewGroup : ViewGroup
    {
        public FormsViewGroup(Context context) : base(context) { }

        /// <summary>
        /// The measure specs p0 and p1 are ignored here; Xamarin.Forms measures with them before
        /// laying out.
        /// </summary>
        public virtual void MeasureAndLayout(int p0, int p1, int p2, int p3, int p4, int p5) => Layout(p2, p3, p4, p5);
    }

    public class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        public VisualElementRenderer(Context context) : base(context) { }

        /// <summary>
        /// Nothing here sets the element, so it stays null and OnElementChanged is never raised,
        /// unlike Xamarin.Forms, which raises it when a renderer is given its element.
        /// </summary>
        public TElement Element { get; private set; }

        public AView View => this;

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : Xamarin.Forms.View where TNativeView : AView
    {
        public ViewRenderer(Context context) : base(context) { }

        public TNativeView Control { get; private set; }

        /// <summary>
        /// This only stores the control; Xamarin.Forms also adds it as the renderer's child view.
        /// </summary>
        protected void SetNativeControl(TNativeView control) => Control = control;

        protected virtual void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e) { }
    }

    public class ViewRenderer : ViewRenderer<Xamarin.Forms.View, AView>
    {
        public ViewRenderer(Context context) : base(context) { }
    }

    public class FormsEditText : EditText
    {
        public FormsEditText(Context context) : base(context) { }
    }

    public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
    {
        public EntryRenderer(Context context) : base(context) { }
        protected virtual void UpdateFont() { }
    }

    public class EditorRenderer : ViewRenderer<Editor, FormsEditText>
    {
        public EditorRenderer(Context context) : base(context) { }
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context) { }
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        public ButtonRenderer(Context context) : base(context) { }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, EditText>
    {
        public DatePickerRenderer(Context context) : base(context) { }
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer(Context context) : base(context) { }
    }

    public class SwitchRenderer : ViewRenderer<Switch, global::Android.Widget.Switch>
    {
        public SwitchRenderer(Context context) : base(context) { }
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, SearchView>
    {
        public SearchBarRenderer(Context context) : base(context) { }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context) { }
    }

    public class ImageRenderer : ViewRenderer<Image, ImageView>
    {
        public ImageRenderer(Context context) : base(context) { }
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        public ListViewRenderer(Context context) : base(context) { }
    }

    public class ScrollViewRenderer : ViewGroup, IVisualElementRenderer
    {
        public ScrollViewRenderer(Context context) : base(context) { }

        public VisualElement Element { get; private set; }

        public AView View => this;

        protected virtual void OnElementChanged(VisualElementChangedEventArgs e) { }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(Context context) : base(context) { }
    }

    public class CarouselPageRenderer : VisualElementRenderer<CarouselPage>
    {
        public CarouselPageRenderer(Context context) : base(context) { }
    }

    public class FlyoutPageRenderer : AndroidX.DrawerLayout.Widget.DrawerLayout, IVisualElementRenderer
    {
        public FlyoutPageRenderer(Context context) : base(context) { }

        public AView View => this;

        protected virtual void OnElementChanged(VisualElement oldElement, VisualElement newElement) { }
    }

    public class CellRenderer : Java.Lang.Object
    {
        public Cell Cell { get; private set; }

        protected virtual AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context) => null;
    }

    public class ViewCellRenderer : CellRenderer
    {
    }

    public abstract class PlatformEffect : Effect
    {
        public AView Control { get; protected set; }

        protected abstract void OnAttached();

        protected abstract void OnDetached();
    }

    public class FileImageSourceHandler
    {
        /// <summary>
        /// This gives an empty bitmap whatever the source, so a missing file still yields a bitmap.
        /// </summary>
        public Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default) => Task.FromResult(new Bitmap());

        /// <summary>
        /// The image view is left untouched here.
        /// </summary>
        public Task LoadImageAsync(ImageSource imagesource, ImageView imageView, CancellationToken cancellationToken = default) => Task.CompletedTask;
    }
}

namespace Xamarin.Forms.Platform.Android.FastRenderers
{
    public class FrameRenderer : ViewGroup
    {
        public FrameRenderer(Context context) : base(context) { }

        public Frame Element { get; private set; }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Frame> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public class LabelRenderer : TextView
    {
        public LabelRenderer(Context context) : base(context) { }

        public Label Element { get; private set; }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Label> e) { }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        public NavigationPageRenderer(Context context) : base(context) { }
    }
}

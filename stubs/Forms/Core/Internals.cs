// Stand-in for Xamarin.Forms: Xamarin.Forms.Internals helpers, platform-specific configuration and the
// Xaml namespace (the app builds its UI in code).
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.Internals
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
        {
            if (enumeration == null)
                return;
            foreach (T item in enumeration)
                action(item);
        }

        public static int IndexOf<T>(this IEnumerable<T> enumerable, T item)
        {
            int i = 0;
            foreach (T element in enumerable)
            {
                if (Equals(element, item))
                    return i;
                i++;
            }
            return -1;
        }
    }

    public static class NumericExtensions
    {
        public static double Clamp(this double self, double min, double max) => Math.Min(max, Math.Max(self, min));

        public static int Clamp(this int self, int min, int max) => Math.Min(max, Math.Max(self, min));
    }

    public interface IFontElement
    {
        FontAttributes FontAttributes { get; }
        string FontFamily { get; }
        double FontSize { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
            XamlCompilationOptions = xamlCompilationOptions;
        }

        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public interface IConfigPlatform
    {
    }

    public sealed class Android : IConfigPlatform
    {
    }

    public sealed class iOS : IConfigPlatform
    {
    }

    public interface IPlatformElementConfiguration<out TPlatform, out TElement> where TPlatform : IConfigPlatform where TElement : Element
    {
        TElement Element { get; }
    }

    public interface IElementConfiguration<out TElement> where TElement : Element
    {
        IPlatformElementConfiguration<T, TElement> On<T>() where T : IConfigPlatform;
    }

    internal sealed class PlatformElementConfiguration<TPlatform, TElement> : IPlatformElementConfiguration<TPlatform, TElement>
        where TPlatform : IConfigPlatform where TElement : Element
    {
        public PlatformElementConfiguration(TElement element)
        {
            Element = element;
        }

        public TElement Element { get; }
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public enum WindowSoftInputModeAdjust { Pan, Resize, Unspecified }

    public static class Application
    {
        public static readonly BindableProperty WindowSoftInputModeAdjustProperty = BindableProperty.Create("WindowSoftInputModeAdjust",
            typeof(WindowSoftInputModeAdjust), typeof(Xamarin.Forms.Application), WindowSoftInputModeAdjust.Pan);

        public static IPlatformElementConfiguration<PlatformConfiguration.Android, Xamarin.Forms.Application> UseWindowSoftInputModeAdjust(
            this IPlatformElementConfiguration<PlatformConfiguration.Android, Xamarin.Forms.Application> config, WindowSoftInputModeAdjust value)
        {
            config.Element.SetValue(WindowSoftInputModeAdjustProperty, value);
            return config;
        }
    }

    public static class VisualElement
    {
        public static readonly BindableProperty ElevationProperty = BindableProperty.Create("Elevation", typeof(float?), typeof(Xamarin.Forms.VisualElement));

        public static IPlatformElementConfiguration<PlatformConfiguration.Android, Xamarin.Forms.VisualElement> SetElevation(
            this IPlatformElementConfiguration<PlatformConfiguration.Android, Xamarin.Forms.VisualElement> config, float? value)
        {
            config.Element.SetValue(ElevationProperty, value);
            return config;
        }
    }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    public static class VisualElement
    {
        /// <summary>
        /// Each of these iOS shadow setters returns the configuration unchanged and stores nothing,
        /// so shadow settings have no effect and cannot be read back. In Xamarin.Forms they set
        /// attached properties on the element, as the Android SetElevation above does in this stub.
        /// </summary>
        public static IPlatformElementConfiguration<iOS, Xamarin.Forms.VisualElement> SetIsShadowEnabled(this IPlatformElementConfiguration<iOS, Xamarin.Forms.VisualElement> config, bool value) => config;
        public static IPlatformElementConfiguration<iOS, Xamarin.Forms.VisualElement> SetShadowColor(this IPlatformElementConfiguration<iOS, Xamarin.Forms.VisualElement> config, Color value) => config;
        public static IPlatformElementConfiguration<iOS, Xamarin.Forms.VisualElement> SetShadowOpacity(this IPlatformElementConfiguration<iOS, Xamarin.Forms.VisualElement> config, double value) => config;
        public static IPlatformElementConfiguration<iOS, Xamarin.Forms.VisualElement> SetShadowOffset(this IPlatformElementConfiguration<iOS, Xamarin.Forms.VisualElement> config, Size value) => config;
        public static IPlatformElementConfiguration<iOS, Xamarin.Forms.VisualElement> SetShadowRadius(this IPlatformElementConfiguration<iOS, Xamarin.Forms.VisualElement> config, double value) => config;
    }
}

namespace Xamarin.Forms
{
    public static class AutomationProperties
    {
        public static readonly BindableProperty IsInAccessibleTreeProperty =
            BindableProperty.Create("IsInAccessibleTree", typeof(bool?), typeof(AutomationProperties), null);

        public static void SetIsInAccessibleTree(BindableObject bindable, bool? value) => bindable.SetValue(IsInAccessibleTreeProperty, value);
    }
}

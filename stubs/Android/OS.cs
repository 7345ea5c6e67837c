// Stand-in for Android.OS, Android.Net, Android.Provider and Android.Util of Mono.Android: the device's build
// values come from the stand-in's settings; bundles hold their values.
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.OS
{
    public static class Build
    {
        /// <summary>
        /// This is a fixed text here, not the device's model name.
        /// </summary>
        public static string Model => "Stand-in device";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)StandInSettings.SdkLevel;

            // the release of each API level from 21 (Lollipop) to 36
            static readonly string[] Releases = { "5.0", "5.1", "6.0", "7.0", "7.1", "8.0", "8.1", "9", "10", "11", "12", "12", "13", "14", "15", "16" };

            public static string Release => Releases[System.Math.Clamp((int)SdkInt - 21, 0, Releases.Length - 1)];
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        N = 24,
        Q = 29,
        R = 30,
        Tiramisu = 33
    }

    public interface IBinder
    {
    }

    public interface IParcelable
    {
    }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public ICollection<string> KeySet() => _values.Keys.ToList();

        /// <summary>
        /// Any stored value comes back as its text, a long from PutLong included; Android's Bundle
        /// gives null for a value that is not a string.
        /// </summary>
        public string GetString(string key) => _values.TryGetValue(key, out var value) ? value?.ToString() : null;

        public void PutString(string key, string value) => _values[key] = value;

        public void PutLong(string key, long value) => _values[key] = value;

        internal object Get(string key) => _values[key];

        internal void Put(string key, object value) => _values[key] = value;
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object, OS.IParcelable
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);

        sealed class StringUri : Uri
        {
            readonly string _value;

            public StringUri(string value) => _value = value;

            public override string ToString() => _value;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(Content.ContentResolver resolver, string name) => name == AndroidId ? StandInSettings.AndroidId : null;
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 1080;

        public int HeightPixels { get; set; } = 1920;

        public float Density { get; set; } = 3;

        public float ScaledDensity { get; set; } = 3;
    }

    public interface IAttributeSet
    {
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Px ? value : value * (unit == ComplexUnitType.Sp ? metrics.ScaledDensity : metrics.Density);
    }

    public static class Log
    {
        /// <summary>
        /// This writes nothing; Android's Log.d returns the count of bytes written.
        /// </summary>
        public static int Debug(string tag, string message) => 0;
    }
}

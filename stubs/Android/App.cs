// Stand-in for Android.App and Android.Content of Mono.Android: the application and activity contexts, intents
// (what an activity starts is handed to the stand-in device, which the text host prints as one line), bundles,
// shared preferences kept in JSON files of the app's files folder, and the package manager.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO;
using System.Linq;
using Android.Content.PM;
using Android.Runtime;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
        }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Attribute
        {
            public const int StateEnabled = 16842910;
            public const int StatePressed = 16842919;
        }

        public static class Id
        {
            public const int Content = 16908290;
        }
    }
}

namespace Android.App
{
    public class Application : Content.Context
    {
        static Application _current;

        public Application()
        {
            _current = this;
        }

        public Application(IntPtr handle, JniHandleOwnership transfer)
            : this()
        {
        }

        public static Content.Context Context => _current;

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Content.Context
    {
        public Activity()
        {
            Application = Android.App.Application.Context as Application;
            Window = new Views.Window();
        }

        public Application Application { get; }

        public Views.Window Window { get; }

        public Views.View CurrentFocus { get; set; }

        public Content.Intent Intent { get; set; }

        public T FindViewById<T>(int id) where T : Views.View => Window.DecorView.FindViewById<T>(id);

        /// <summary>
        /// AddContentView does nothing here; Android adds the view to the activity's window.
        /// </summary>
        public void AddContentView(Views.View view, Views.ViewGroup.LayoutParams layoutParams)
        {
        }

        public bool IsFinishing { get; private set; }

        /// <summary>
        /// Always queues the action; Android runs it at once when called on the UI thread.
        /// </summary>
        public void RunOnUiThread(Action action) => Device.BeginInvokeOnMainThread(action);

        /// <summary>
        /// Finish only sets IsFinishing here; Android also goes on to pause and destroy the
        /// activity.
        /// </summary>
        public void Finish() => IsFinishing = true;

        protected internal virtual void OnCreate(OS.Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnNewIntent(Content.Intent intent)
        {
        }
    }

    /// <summary>How the system drives an application and its activities through their lifecycle.</summary>
    public class Instrumentation : Java.Lang.Object
    {
        public void CallApplicationOnCreate(Application application) => application.OnCreate();

        public void CallActivityOnCreate(Activity activity, OS.Bundle icicle) => activity.OnCreate(icicle);

        public void CallActivityOnStart(Activity activity) => activity.OnStart();

        public void CallActivityOnResume(Activity activity) => activity.OnResume();

        public void CallActivityOnPause(Activity activity) => activity.OnPause();
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";
        public const string AlarmService = "alarm";
        public const string LayoutInflaterService = "layout_inflater";

        static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();

        public PackageManager PackageManager { get; } = new PackageManager();

        public string PackageName => "com.quavito.realtime";

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>The app's files folder: a setting of the stand-in device.</summary>
        public Java.IO.File FilesDir => new Java.IO.File(Xamarin.Essentials.FileSystem.AppDataDirectory);

        public Res.Resources Resources { get; } = new Res.Resources();

        public Res.AssetManager Assets { get; } = new Res.AssetManager();

        /// <summary>
        /// The mode is ignored and each call makes a new object over the same JSON file; Android
        /// hands out one cached instance per name.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);

        public Java.Lang.Object GetSystemService(string name)
        {
            lock (Services)
            {
                if (!Services.TryGetValue(name, out var service))
                {
                    service = name switch
                    {
                        InputMethodService => new Views.InputMethods.InputMethodManager(),
                        NotificationService => new App.NotificationManager(),
                        AlarmService => new App.AlarmManager(),
                        LayoutInflaterService => new Views.LayoutInflater(),
                        _ => null
                    };
                    Services[name] = service;
                }

                return service;
            }
        }

        /// <summary>Another activity, app or system screen: the stand-in device takes it over.</summary>
        public void StartActivity(Intent intent) => StandInDevice.Report(intent.ToString());
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ClipData : Java.Lang.Object
    {
        public ClipData(string label, string[] mimeTypes, Item item)
        {
        }

        public static ClipData NewPlainText(string label, string text) => new ClipData(label, new[] { ClipDescription.MimetypeTextPlain }, new Item(text));

        public class Item : Java.Lang.Object
        {
            public Item(string text) => Text = text;

            public string Text { get; }
        }
    }

    public static class ClipDescription
    {
        public const string MimetypeTextPlain = "text/plain";
    }

    public class ActivityNotFoundException : Exception
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTask = 0x8000,
        GrantReadUriPermission = 0x1
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraStream = "android.intent.extra.STREAM";

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri)
            : this(action)
        {
            DataString = uri?.ToString();
        }

        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public string Action { get; private set; }

        public string DataString { get; set; }

        public Type Component { get; }

        public string Type { get; private set; }

        public OS.Bundle Extras { get; private set; }

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, long value) => Put(name, value);

        public Intent PutExtra(string name, OS.IParcelable value) => Put(name, value);

        public string GetStringExtra(string name) => Extras?.GetString(name);

        public long GetLongExtra(string name, long defaultValue) => Extras != null && Extras.ContainsKey(name) ? (long)Extras.Get(name) : defaultValue;

        /// <summary>
        /// Flags are ignored in this stub; Android keeps them on the intent to shape how the
        /// activity starts.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) => this;

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        Intent Put(string name, object value)
        {
            Extras = Extras ?? new OS.Bundle();
            Extras.Put(name, value);
            return this;
        }

        public override string ToString()
        {
            var what = Action == ActionView ? "open " + DataString
                : Action == ActionSend ? "send " + Type
                : "start " + (Component?.Name ?? Action);
            var extras = Extras?.KeySet().Select(key => $"{key}={Extras.Get(key)}") ?? Enumerable.Empty<string>();
            return string.Join(" ", new[] { what }.Concat(extras));
        }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defaultValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        bool Commit();
    }

    sealed class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        static readonly object Lock = new object();
        readonly string _path;
        readonly Dictionary<string, string> _pending = new Dictionary<string, string>();

        public SharedPreferences(string name)
        {
            _path = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "shared_prefs", name + ".json");
        }

        public string GetString(string key, string defaultValue) => Read().TryGetValue(key, out var value) ? value : defaultValue;

        /// <summary>
        /// Edit returns the preferences object itself, so every editor from it shares one set of
        /// pending changes; Android gives a fresh editor on each call.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            // A null value is stored as null here; in Android, putString with null removes the
            // key.
            _pending[key] = value;
            return this;
        }

        public bool Commit()
        {
            lock (Lock)
            {
                var values = Read();
                foreach (var pair in _pending)
                    values[pair.Key] = pair.Value;
                _pending.Clear();
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllText(_path, JsonConvert.SerializeObject(values));
            }

            return true;
        }

        Dictionary<string, string> Read()
        {
            lock (Lock)
                return File.Exists(_path)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_path))
                    : new Dictionary<string, string>();
        }
    }
}

namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// Any package name gives a package info here; Android throws NameNotFoundException for one
        /// that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, Android.Content.PM.PackageInfoFlags flags) => new PackageInfo();

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo();

        public sealed class PackageInfoFlags : Java.Lang.Object
        {
            public static PackageInfoFlags Of(long value) => new PackageInfoFlags();
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName => StandInSettings.PackageVersion;
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MetaData = 128
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();

        /// <summary>
        /// Always 0, which Android returns only when no such resource exists.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) => 0;

        /// <summary>
        /// Any id gives an empty string here; Android throws Resources.NotFoundException for an
        /// unknown one.
        /// </summary>
        public string GetString(int id) => string.Empty;

        public Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => new Graphics.Drawables.Drawable();

        public class Theme : Java.Lang.Object
        {
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors)
        {
        }
    }

    /// <summary>The app's assets: none ship with the stand-in, so each reads as empty.</summary>
    public class AssetManager : Java.Lang.Object
    {
        /// <summary>
        /// A missing asset reads as an empty stream here; Android throws FileNotFoundException.
        /// </summary>
        public Stream Open(string fileName) => new MemoryStream();
    }
}

// Stand-in for Xamarin.Essentials: preferences kept in a JSON file in the app's data folder (the folder is a
// setting of the stand-in device: the STANDIN_FILES_DIR environment variable), the launcher that hands URLs
// to the device (the text host prints them), and the display's size.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public const string FilesDirectoryVariable = "STANDIN_FILES_DIR";

        /// <summary>The app's files folder on the stand-in device.</summary>
        public static string AppDataDirectory
        {
            get
            {
                var path = Environment.GetEnvironmentVariable(FilesDirectoryVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StandInDevice", "files");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Preferences
    {
        static readonly object Lock = new object();

        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        public static bool ContainsKey(string key) => Read().ContainsKey(key);

        public static void Remove(string key)
        {
            lock (Lock)
            {
                var values = Read();
                if (values.Remove(key))
                    Write(values);
            }
        }

        public static void Clear()
        {
            lock (Lock)
                Write(new Dictionary<string, string>());
        }

        public static string Get(string key, string defaultValue) => Read().TryGetValue(key, out var value) ? value : defaultValue;

        public static bool Get(string key, bool defaultValue) => Read().TryGetValue(key, out var value) ? bool.Parse(value) : defaultValue;

        public static int Get(string key, int defaultValue) => Read().TryGetValue(key, out var value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;

        public static long Get(string key, long defaultValue) => Read().TryGetValue(key, out var value) ? long.Parse(value, CultureInfo.InvariantCulture) : defaultValue;

        public static DateTime Get(string key, DateTime defaultValue)
            => Read().TryGetValue(key, out var value) ? DateTime.FromBinary(long.Parse(value, CultureInfo.InvariantCulture)) : defaultValue;

        public static void Set(string key, string value) => Store(key, value);

        public static void Set(string key, bool value) => Store(key, value.ToString());

        public static void Set(string key, int value) => Store(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, long value) => Store(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, DateTime value) => Store(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));

        static void Store(string key, string value)
        {
            lock (Lock)
            {
                var values = Read();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Write(values);
            }
        }

        static Dictionary<string, string> Read()
        {
            lock (Lock)
            {
                var path = FilePath;
                return File.Exists(path)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                    : new Dictionary<string, string>();
            }
        }

        static void Write(Dictionary<string, string> values) => File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
    }
}

namespace Xamarin.Essentials
{
    /// <summary>Hands URLs to the device; the stand-in device has no other apps, so it opens web pages only.</summary>
    public static class Launcher
    {
        public static Task<bool> CanOpenAsync(string uri) => CanOpenAsync(new Uri(uri));

        public static Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(Xamarin.Forms.Internals.StandInDevice.CanOpen(uri));

        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            Xamarin.Forms.Internals.StandInDevice.Open(uri);
            return Task.CompletedTask;
        }
    }

    public class DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
            => new DisplayInfo(Xamarin.Forms.Device.Info.PixelScreenSize.Width, Xamarin.Forms.Device.Info.PixelScreenSize.Height, Xamarin.Forms.Device.Info.ScalingFactor);
    }
}

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    /// <summary>The device's permissions: each is denied until the app asks for it; the stand-in user then grants it.</summary>
    public static class Permissions
    {
        static readonly HashSet<Type> Granted = new HashSet<Type>();

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (Granted)
                return Task.FromResult(Granted.Contains(typeof(TPermission)) ? PermissionStatus.Granted : PermissionStatus.Denied);
        }

        /// <summary>
        /// Records the type and always returns Granted without asking anyone, where
        /// Xamarin.Essentials shows the platform's prompt and can return Denied.
        /// </summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (Granted)
                Granted.Add(typeof(TPermission));
            return Task.FromResult(PermissionStatus.Granted);
        }

        /// <summary>
        /// Always false here, where Xamarin.Essentials on Android asks the platform whether the app
        /// should explain the request.
        /// </summary>
        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new() => false;

        /// <summary>
        /// Empty in this stub; in Xamarin.Essentials it declares the abstract check, request,
        /// declaration and rationale methods that each permission implements.
        /// </summary>
        public abstract class BasePermission
        {
        }

        public abstract class BasePlatformPermission : BasePermission
        {
            public virtual (string androidPermission, bool isRuntime)[] RequiredPermissions => new (string, bool)[0];
        }
    }
}

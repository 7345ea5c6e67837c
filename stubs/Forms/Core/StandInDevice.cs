// Stand-in for the device around the app: what the app hands to it (a URL to open, another app to launch, an
// e-mail, a posted notification) is printed by the text host as one line, and kept for tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms.Internals
{
    public static class StandInDevice
    {
        static readonly List<string> Handed = new List<string>();
        // a browser, the store and mail, and the other apps named by the setting STANDIN_INSTALLED_APPS (their URL schemes, comma-separated)
        static readonly HashSet<string> InstalledSchemes = new HashSet<string>(
            new[] { "http", "https", "market", "mailto" }.Concat((Environment.GetEnvironmentVariable("STANDIN_INSTALLED_APPS") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)),
            StringComparer.OrdinalIgnoreCase);

        /// <summary>Raised for each thing the app hands to the device.</summary>
        public static event Action<string> Handling;

        /// <summary>What the app handed to the device so far, oldest first.</summary>
        public static IReadOnlyList<string> HandedOver
        {
            get
            {
                lock (Handed)
                    return Handed.ToList();
            }
        }

        /// <summary>Apps installed on the stand-in device, by the URL scheme they open.</summary>
        public static void Install(string scheme)
        {
            lock (InstalledSchemes)
                InstalledSchemes.Add(scheme);
        }

        public static bool CanOpen(Uri uri)
        {
            lock (InstalledSchemes)
                return uri != null && InstalledSchemes.Contains(uri.Scheme);
        }

        public static void Open(Uri uri) => Report("open " + uri.OriginalString);

        public static void Report(string line)
        {
            lock (Handed)
                Handed.Add(line);
            Handling?.Invoke(line);
        }
    }
}

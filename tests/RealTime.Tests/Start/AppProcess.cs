using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace RealTime.Tests.Start
{
    /// <summary>
    /// Starts the app as a user does (`dotnet run --project 006_RealTime`, here its built program) with a data
    /// folder of its own, types a script of text-host commands and returns what the screen showed.
    /// </summary>
    public static class AppProcess
    {
        public static string Run(string script, string filesDirectory = null, IDictionary<string, string> settings = null, params string[] arguments)
        {
            // The app is taken from the same configuration folder as the tests.
            var program = Path.Combine(RepositoryRoot(), "006_RealTime", "bin", Configuration(), "net10.0", "RealTime.Droid.dll");
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            start.ArgumentList.Add(program);
            foreach (var argument in arguments)
            {
                start.ArgumentList.Add(argument);
            }

            start.Environment["STANDIN_FILES_DIR"] = filesDirectory ?? Directory.CreateTempSubdirectory().FullName;
            foreach (var setting in settings ?? new Dictionary<string, string>())
            {
                start.Environment[setting.Key] = setting.Value;
            }

            using var process = Process.Start(start);
            // Standard error is read while input is written, so neither pipe fills and stalls the
            // app.
            var error = process.StandardError.ReadToEndAsync();
            // CRs are removed so every command ends with "\n". The appended quit makes the app
            // exit once the script is done.
            process.StandardInput.Write(script.Replace("\r", string.Empty) + "\nquit\n");
            // Closing input marks the end of the script.
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEndAsync();
            // Three minutes at most. A timed-out run is killed and its output so far goes into the
            // exception.
            if (!process.WaitForExit(180_000))
            {
                process.Kill(true);
                throw new TimeoutException("The app did not finish the script:\n" + output.Result);
            }

            // Standard error follows standard output, so error lines come last.
            return output.Result + error.Result;
        }

        /// <summary>The commands that sign in from a first start: Continue on the notifications page, the server address in admin mode, then user name and password.</summary>
        public static string SignIn(string address, string user, string password) =>
            $"tap 1\ntap 6\nlong 1\ntype 2 {address}\ntap 4\ntype 1 {user}\ntype 2 {password}";

        /// <summary>What a run showed from its first screen on, after what the app handed to the device as it started.</summary>
        public static string FromFirstScreen(string output) => output.Substring(output.IndexOf("== ", StringComparison.Ordinal));

        /// <summary>The last screen that a run showed of a page.</summary>
        public static string Last(string screen, string page) => screen.Substring(screen.LastIndexOf("== " + page, StringComparison.Ordinal));

        /// <summary>
        /// The folder above the test output, e.g. bin/Debug/net10.0 gives Debug.
        /// </summary>
        private static string Configuration() => new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;

        internal static string RepositoryRoot()
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the test output until it reaches the folder that holds RealTime.sln.
            while (!File.Exists(Path.Combine(directory.FullName, "RealTime.sln")))
            {
                directory = directory.Parent;
            }

            return directory.FullName;
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using RealTime.Tests.Start;

namespace RealTime.Tests.Server
{
    /// <summary>The back-office stand-in (stubs/Server) on a free loopback port, for the time of a test class.</summary>
    public sealed class ServerProcess : IDisposable
    {
        private readonly Process _process;

        public ServerProcess()
            : this(null)
        {
        }

        /// <summary>The server in a time zone of its own (TZ), as a device in that zone would reach it, and with data of its own (a seed file).</summary>
        internal ServerProcess(string timeZone, string seed = null)
        {
            // Port 0 lets the OS choose a free port. The listener is stopped to release it for the
            // server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}";

            // The server is taken from the same configuration folder as the tests, e.g.
            // bin/Debug/net10.0 gives Debug.
            var program = Path.Combine(AppProcess.RepositoryRoot(), "stubs", "Server", "bin", new DirectoryInfo(AppContext.BaseDirectory).Parent.Name, "net10.0", "RealTime.Server.dll");
            // --time fixes the server's time of day, so overdue tasks and actuals are the same on
            // every run.
            var start = new ProcessStartInfo("dotnet", $"\"{program}\" --urls {Url} --time {Time}" + (seed == null ? string.Empty : $" --seed \"{seed}\"")) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            if (timeZone != null)
            {
                // TZ puts the server process in the given time zone.
                start.Environment["TZ"] = timeZone;
            }

            _process = Process.Start(start);
            // Each line the server prints is recorded as one request.
            _process.OutputDataReceived += (sender, line) => Requests.Enqueue(line.Data);
            _process.BeginOutputReadLine();
            // Standard error is read as well, so its pipe does not fill and block the server.
            _process.BeginErrorReadLine();
            using var client = new HttpClient();
            // Polls up to 200 × 100 ms, twenty seconds. A refused connection surfaces from .Result
            // as an AggregateException.
            for (var attempt = 0; attempt < 200; attempt++)
            {
                try
                {
                    if (client.GetAsync(Url).Result.IsSuccessStatusCode)
                    {
                        return;
                    }
                }
                catch (AggregateException)
                {
                }

                Thread.Sleep(100);
            }

            throw new InvalidOperationException("The server did not start.");
        }

        public string Url { get; }

        /// <summary>The API requests that the server got, a line each: method, path and body.</summary>
        public ConcurrentQueue<string> Requests { get; } = new();

        /// <summary>The server's time of day: the hours before it have their actuals, the tasks due before it are overdue.</summary>
        public static TimeSpan Time { get; } = new TimeSpan(14, 30, 0);

        public void Dispose()
        {
            // Kill(true) ends the whole process tree started under dotnet.
            _process.Kill(true);
            _process.Dispose();
        }
    }
}

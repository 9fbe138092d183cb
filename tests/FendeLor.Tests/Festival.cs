using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using FendeLor.Host;
using Xunit;

namespace FendeLor.Tests
{
    /// <summary>
    /// The content service stand-in on a free loopback port, serving a copy of its content.json,
    /// and the app's local data in a folder of this run's own.
    /// </summary>
    static class Festival
    {
        static readonly string folder = Path.Combine(Path.GetTempPath(), "fendelor-tests-" + Guid.NewGuid().ToString("N"));
        static int port;
        static Process server;
        static readonly StringWriter output = new StringWriter();

        public static string ContentFile => Path.Combine(folder, "content.json");

        [ModuleInitializer]
        internal static void Init()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Directory.CreateDirectory(folder);
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "FendeLor.slnx")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            File.Copy(Path.Combine(root, "stubs", "FestivalServer", "content.json"), ContentFile);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(folder, "data"));
            Environment.SetEnvironmentVariable("FENDELOR_REST_URL", $"http://127.0.0.1:{port}/");
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Down();
            Console.SetOut(output);
            Console.SetError(Console.Out);
        }

        /// <summary>What the app printed (browser, maps, analytics, ...) since the last call.</summary>
        public static string Said()
        {
            lock (Console.Out)
            {
                var said = output.ToString();
                output.GetStringBuilder().Clear();
                return said;
            }
        }

        /// <summary>Runs during with the service's content edited, then puts it back.</summary>
        public static void WithContent(Func<string, string> edit, Action during)
        {
            var content = File.ReadAllText(ContentFile);
            File.WriteAllText(ContentFile, edit(content));
            try { during(); }
            finally { File.WriteAllText(ContentFile, content); }
        }

        /// <summary>Runs during with the service replaced by one that gives every request this
        /// answer, after delay milliseconds.</summary>
        public static void Answer(int status, string body, Action during, int delay = 0)
        {
            Down();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            listener.BeginGetContext(Reply, null);
            void Reply(IAsyncResult result)
            {
                try
                {
                    var context = listener.EndGetContext(result);
                    listener.BeginGetContext(Reply, null);
                    Thread.Sleep(delay);
                    context.Response.StatusCode = status;
                    using (var writer = new StreamWriter(context.Response.OutputStream))
                        writer.Write(body);
                }
                catch (Exception) { }
            }
            try { during(); }
            finally
            {
                listener.Close();
                Up();
            }
        }

        /// <summary>Runs during with the service down.</summary>
        public static void Offline(Action during)
        {
            Down();
            try { during(); }
            finally { Up(); }
        }

        /// <summary>Runs during with the phone set to a culture's way of writing numbers and
        /// dates.</summary>
        public static void InCulture(string name, Action during)
        {
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(name);
            try { during(); }
            finally { CultureInfo.DefaultThreadCurrentCulture = null; }
        }

        public static void Up()
        {
            if (server != null)
                return;
            server = Process.Start(new ProcessStartInfo("dotnet", $"FestivalServer.dll --urls http://127.0.0.1:{port} --contentRoot {folder}")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true,
            });
            for (var i = 0; i < 100; i++)
            {
                try { new TcpClient("127.0.0.1", port).Dispose(); return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
        }

        public static void Down()
        {
            server?.Kill();
            server?.WaitForExit();
            server = null;
        }

        /// <summary>The app started on the phone stand-in, with the service up.</summary>
        public static Phone Start()
        {
            Up();
            return Phone.Start();
        }

        /// <summary>Sets the time an ad was last shown, as the app stores it.</summary>
        public static void AdShown(string key, double hoursAgo) =>
            Xamarin.Essentials.SecureStorage.SetAsync(key, DateTime.Now.AddHours(-hoursAgo).ToString(CultureInfo.InvariantCulture)).Wait();

        /// <summary>Draws the page on top until it shows text; returns the last drawing.</summary>
        public static string WaitFor(this Phone phone, string text, double seconds = 15)
        {
            var screen = phone.Show();
            for (var waited = 0; !screen.Contains(text) && waited < seconds * 1000; waited += 100)
            {
                Thread.Sleep(100);
                screen = phone.Show();
            }
            return screen;
        }

        /// <summary>Lets the fetch that follows a cached copy finish, as a user would look at the
        /// list for a moment before searching or filtering it.</summary>
        public static void Settle() => Thread.Sleep(1000);

        /// <summary>Taps the numbered thing whose line on screen holds text, or the list item
        /// that holds that line; with typed, types it there and searches.</summary>
        public static string Tap(this Phone phone, string text, string typed = null)
        {
            var lines = phone.WaitFor(text).Split('\n').Select(l => l.Trim()).ToList();
            var at = lines.FindIndex(l => l.Contains(text));
            while (!lines[at].StartsWith("["))
                at--;
            var number = lines[at].Substring(1, lines[at].IndexOf(']') - 1);
            Assert.Null(phone.Command(typed == null ? "tap " + number : $"type {number} {typed}"));
            return phone.Show();
        }
    }
}

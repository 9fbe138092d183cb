// Stand-in for the phone's platform: what a platform's Forms.Init does (Device.PlatformServices,
// system resources, idiom), with one main thread that runs every posted action and every async
// continuation, as on a phone.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FendeLor.Host
{
    public class Platform : IPlatformServices
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread mainThread;

        class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>The app's own storage: a folder in the local application-data folder.</summary>
        class Storage : IIsolatedStorageFile
        {
            static readonly string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "FendeLor.Host");

            static string Full(string path) => Path.Combine(root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        class TimerTicker : Ticker
        {
            Timer timer;
            /// <summary>
            /// Animation ticks come every 16 ms from a thread-pool timer and are queued onto the
            /// main thread, rather than tied to the screen's refresh.
            /// </summary>
            protected override void EnableTimer() => timer = new Timer(_ => queue.Add(() => SendSignals()), null, 0, 16);
            protected override void DisableTimer() => timer?.Dispose();
        }

        /// <summary>Starts the main thread and initialises Xamarin.Forms on it, once.</summary>
        public static void Init()
        {
            if (mainThread != null)
                return;
            mainThread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    try { action(); }
                    catch (Exception ex) { Console.Error.WriteLine("[unhandled] " + ex); }
                }
            }) { IsBackground = true, Name = "main" };
            mainThread.Start();
            Run(() =>
            {
                Device.PlatformServices = new Platform();
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                Device.SetIdiom(TargetIdiom.Phone);
            });
        }

        /// <summary>Runs f on the main thread and waits for its result.</summary>
        public static T Run<T>(Func<T> f)
        {
            if (Thread.CurrentThread == mainThread)
                return f();
            var done = new TaskCompletionSource<T>();
            queue.Add(() =>
            {
                try { done.SetResult(f()); }
                catch (Exception ex) { done.SetException(ex); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public static void Run(Action a) => Run(() => { a(); return true; });

        public bool IsInvokeRequired => Thread.CurrentThread != mainThread;

        /// <summary>
        /// Always Android, so code branching on Device.RuntimePlatform takes its Android path.
        /// </summary>
        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light, whatever the host's theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => queue.Add(action);

        public Ticker CreateTicker() => new TimerTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        /// <summary>
        /// Fixed sizes; targetElementType and useOldSizes are ignored.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small:
                case NamedSize.Caption: return 12;
                case NamedSize.Medium:
                case NamedSize.Subtitle: return 16;
                case NamedSize.Large:
                case NamedSize.Header: return 20;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every named colour is Color.Default.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new Storage();

        /// <summary>
        /// Prints the URI instead of opening it in another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("[open] " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => queue.Add(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Ends the whole host process.
        /// </summary>
        public void QuitApplication() => Environment.Exit(0);

        /// <summary>
        /// Every native size is zero, since no native view is measured here.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
    }
}

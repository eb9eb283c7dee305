// Stands in for the phone's Xamarin.Forms platform services (IPlatformServices): runs main-thread work at once,
// keeps timers on real timers, keeps the application store in a folder on this machine, and prints what it would
// open or do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    internal class PlatformServices : IPlatformServices
    {
        private readonly HashSet<Timer> _timers = new HashSet<Timer>();

        public bool IsInvokeRequired => false;

        /// <summary>
        /// Always Light, unlike a phone, which reports the theme chosen in the system settings.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Runs the action at once on the calling thread, unlike a phone, which queues it for its
        /// UI thread; with IsInvokeRequired always false, main-thread work here never waits for a
        /// later turn.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action)
        {
            action();
        }

        public Ticker CreateTicker()
        {
            return new HostTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var hash = new StringBuilder();
                foreach (var b in bytes)
                {
                    hash.Append(b.ToString("x2"));
                }
                return hash.ToString();
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            // Fetches nothing and completes with a null stream, unlike the phone's platform, which
            // downloads the content at the uri.
            Console.WriteLine("[platform] would download " + uri);
            return Task.FromResult<Stream>(null);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new FolderStorage(FormsPlatform.StorageFolder);
        }

        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine("[platform] would open " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (callback())
                {
                    // The next tick is counted from the end of this one, so ticks never overlap.
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                    return;
                }
                lock (_timers)
                {
                    _timers.Remove(timer);
                }
                timer.Dispose();
            });
            // Running timers are kept here until they stop, so none is collected while it runs.
            lock (_timers)
            {
                _timers.Add(timer);
            }
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            Console.WriteLine("[platform] would quit the application");
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Nothing is drawn, so no view has a size of its own.
            return new SizeRequest(Size.Zero);
        }

        // With no screen there are no frames to animate: the system reports animations off, and Forms finishes
        // each animation at once.
        private class HostTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void DisableTimer()
            {
            }

            protected override void EnableTimer()
            {
            }
        }

        private class FolderStorage : IIsolatedStorageFile
        {
            private readonly string _folder;

            public FolderStorage(string folder)
            {
                _folder = folder;
                Directory.CreateDirectory(folder);
            }

            private string FullPath(string path)
            {
                return Path.Combine(_folder, path);
            }

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(FullPath(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path)
            {
                return Task.FromResult(Directory.Exists(FullPath(path)));
            }

            public Task<bool> GetFileExistsAsync(string path)
            {
                return Task.FromResult(File.Exists(FullPath(path)));
            }

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
            {
                return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(FullPath(path))));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            {
                return Task.FromResult<Stream>(new FileStream(FullPath(path), mode, access));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                return Task.FromResult<Stream>(new FileStream(FullPath(path), mode, access, share));
            }
        }
    }
}

// Stands in for Xamarin.Forms' platform services (what Device.PlatformServices asks for) on a
// console host: main-thread calls and timers run on the host's UI thread (the host hands in how to
// post to it), named sizes and colours are plain defaults, a view measures as one line of text,
// and there is no isolated storage, theme or application to quit.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsPlatformStandIn
{
    public class FormsPlatformServices : IPlatformServices
    {
        readonly Action<Action> _PostToUiThread;
        readonly Func<bool> _IsUiThread;
        static readonly HttpClient _Http = new HttpClient();

        /// <summary>
        /// postToUiThread queues work on the host's UI thread; isUiThread tells whether the caller
        /// runs on it.
        /// </summary>
        public FormsPlatformServices(Action<Action> postToUiThread, Func<bool> isUiThread)
        {
            _PostToUiThread = postToUiThread;
            _IsUiThread = isUiThread;
        }

        public bool IsInvokeRequired => !_IsUiThread();

        public string RuntimePlatform => "Console";

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public void BeginInvokeOnMainThread(Action action)
        {
            _PostToUiThread(action);
        }

        public Ticker CreateTicker()
        {
            return new UiThreadTicker(_PostToUiThread);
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
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 20;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return await _Http.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("no isolated storage on this host");
        }

        public void OpenUriAction(Uri uri)
        {
        }

        /// <summary>
        /// The callback runs on the UI thread each interval while it returns true.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer t = null;
            t = new Timer(_ => _PostToUiThread(() =>
            {
                if (!callback())
                    t.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        /// <summary>
        /// A view measures as one line of text at the default size.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(Math.Min(widthConstraint, 100), 20));
        }

        /// <summary>
        /// Animation frames every 16 ms on the UI thread.
        /// </summary>
        class UiThreadTicker : Ticker
        {
            readonly Action<Action> _Post;
            Timer _Timer;

            public UiThreadTicker(Action<Action> post)
            {
                _Post = post;
            }

            protected override void EnableTimer()
            {
                _Timer = new Timer(_ => _Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                if (_Timer != null)
                    _Timer.Dispose();
                _Timer = null;
            }
        }
    }
}

// Stand-in for Xamarin.Forms.Platform.Android: the activity that hosts the app, and Forms.Init, which
// gives Xamarin.Forms its platform services. There is no renderer: the device shows the pages as text.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        protected void LoadApplication(Application application)
        {
            Application.Current = application;
        }
    }
}

namespace Xamarin.Forms
{
    public static class Forms
    {
        // The calling thread's SynchronizationContext is the main thread's: the device's own.
        public static void Init(Activity activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices(SynchronizationContext.Current);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class PlatformServices : IPlatformServices
        {
            // Android's text sizes in sp, by NamedSize (Default, Micro, Small, Medium, Large, Body,
            // Header, Title, Subtitle, Caption).
            static readonly double[] NamedSizes = { 14, 10, 14, 18, 22, 16, 96, 24, 16, 12 };
            readonly SynchronizationContext mainThread;

            public PlatformServices(SynchronizationContext mainThread)
            {
                this.mainThread = mainThread;
            }

            public bool IsInvokeRequired => SynchronizationContext.Current != mainThread;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => mainThread.Post(_ => action(), null);
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => NamedSizes[(int)size];
            public Color GetNamedColor(string name) => Color.Default;

            // Drawing, animation, files and leaving the app belong to a renderer that is not here.
            public Ticker CreateTicker() => throw new NotSupportedException();
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
        }
    }
}

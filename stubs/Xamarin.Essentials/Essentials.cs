// Stand-in for Xamarin.Essentials: the device calls that the app makes, answered by the device
// (stubs/Device), which sets NetworkOn and shows what the phone was asked to open.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        // The device's side: whether its network is on, and what the phone was asked to open.
        public static bool NetworkOn = true;
        public static readonly List<string> Opened = new List<string>();

        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }

    // The values of the package's enum, which the app's compiled comparisons hold.
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => Platform.NetworkOn ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Platform.Opened.Add(uri);
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            Platform.Opened.Add("tel:" + number);
        }
    }
}

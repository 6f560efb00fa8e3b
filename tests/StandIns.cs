using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using StandIn;
using Xunit;

// Xamarin.Forms state is static (Application.Current, MessagingCenter): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CrimeFreeLandaria.Tests
{
    /// <summary>
    /// The app started as the README starts it: the web service stand-in, here on a free port of
    /// this process (App.ServiceUrl is read once), and a phone with a database folder of its own.
    /// </summary>
    static class StandIns
    {
        static readonly int Port = FreePort();
        public static WebService Service = new WebService(Port, TextWriter.Null);

        static StandIns()
        {
            Environment.SetEnvironmentVariable("CFL_SERVICE_URL", "http://127.0.0.1:" + Port + "/nesd/ndps.asmx/");
        }

        // A phone with nothing stored: Android_SQLite keeps the database in $HOME/Documents.
        public static Phone NewPhone()
        {
            string home = Path.Combine(Path.GetTempPath(), "cfl-" + Guid.NewGuid());
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            Xamarin.Essentials.Platform.NetworkOn = true;
            return new Phone();
        }

        // A complaint made through the Inform tab, answered; returns its reference number.
        public static string Complain(Phone phone, string complaint)
        {
            phone.Do("tab Inform");
            phone.Do("pick Picker_District Eastmoor");
            phone.Do("type Editor_Complaint " + complaint);
            string refrenceNo = Regex.Match(phone.Do("tap Send"), @"Reference No : (\S+)").Groups[1].Value;
            phone.Do("answer Okay");
            return refrenceNo;
        }

        // The service forgets what it issued, as a restarted one does.
        public static void RestartService()
        {
            Service.Dispose();
            Service = new WebService(Port, TextWriter.Null);
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}

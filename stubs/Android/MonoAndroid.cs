// Stand-in for the parts of Mono.Android (the Android API) that the Android head calls.
using System;

namespace Android.OS
{
    // The state an activity saves across restarts; the device never restores one.
    public class Bundle
    {
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        // The activity that the device starts.
        public bool MainLauncher { get; set; }
    }

    public class Activity
    {
        // The device calls this when it starts the activity, as Android does.
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // The ids of the Resource class are final here: there is no library's ids to update.
        public static void UpdateIdValues()
        {
        }
    }
}

// Stands in for the Java classes com.unity3d.player.UnityPlayer (its current activity) and android.os.Build$VERSION.
using System;
using UnityEngine.StandIn;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static readonly android.app.Activity currentActivity = new android.app.Activity();
    }
}

namespace android.app
{
    // Permission answers come from DEVICE_CAMERA_PERMISSION and DEVICE_RATIONALE, read at each call; the permission dialog and a
    // started activity come to the front (the app loses focus until the start's `focus true`).
    public class Activity
    {
        public int checkCallingOrSelfPermission(string permission) { return Settings.Flag("DEVICE_CAMERA_PERMISSION", true) ? 0 : -1; }
        public bool shouldShowRequestPermissionRationale(string permission) { return Settings.Flag("DEVICE_RATIONALE", false); }
        public void requestPermissions(string[] permissions, int requestCode) { Console.WriteLine("activity: requestPermissions " + string.Join(" ", permissions)); UnityEngine.Application.isFocused = false; }
        public string getPackageName() { return "org.example.host"; }
        public void startActivity(android.content.Intent intent) { Console.WriteLine("activity: startActivity " + intent); UnityEngine.Application.isFocused = false; }
    }
}

namespace android.os
{
    public class Build
    {
        public class VERSION
        {
            public static int SDK_INT { get { return int.Parse(Settings.Get("DEVICE_API_LEVEL", "26")); } }
        }
    }
}

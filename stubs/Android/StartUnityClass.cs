// Stands in for the host Android app's Java class StartUnityClass (found by its simple name): answers from settings, prints what it is told.
using System;
using UnityEngine.StandIn;

namespace org.example.host
{
    public class StartUnityClass
    {
        // The host context; absent (null) when HOST_CONTEXT is false.
        public static StartUnityClass _context { get { return Settings.Flag("HOST_CONTEXT", true) ? new StartUnityClass() : null; } }

        public static string GetScene() { return Settings.Get("HOST_SCENE", "PIYR"); }
        public static string GetLocale() { return Settings.Get("HOST_LOCALE", "en_GB"); }
        public static string getDataVersion() { return Settings.Get("HOST_DATA_VERSION", "v1"); }
        public static string getCDN() { return Settings.Get("HOST_CDN", "127.0.0.1"); }
        public static string getServiceDomain() { return Settings.Get("HOST_SERVICE_DOMAIN", "http://127.0.0.1:5080"); }

        public static void pluginLoadCompleted() { Print("pluginLoadCompleted"); }
        public static void logStats(string key, string customProps) { Print("logStats", key, customProps); }
        public static void logStats(string key, string site, string customProps) { Print("logStats", key, site, customProps); }
        public static void showProductOverlay(string productId) { Print("showProductOverlay", productId); }
        public static void quitPlugin() { Print("quitPlugin"); }

        static void Print(params string[] words) { Console.WriteLine("host: " + string.Join(" ", words)); }
    }
}

// Stands in for the Java classes android.content.Intent and android.net.Uri.
using System.Collections.Generic;
using System.Linq;

namespace android.content
{
    public class Intent
    {
        public const string ACTION_SEND = "android.intent.action.SEND";
        public const string EXTRA_STREAM = "android.intent.extra.STREAM";
        public const string EXTRA_TEXT = "android.intent.extra.TEXT";

        string action, type;
        android.net.Uri data;
        readonly List<KeyValuePair<string, object>> extras = new List<KeyValuePair<string, object>>();

        public Intent setAction(string action) { this.action = action; return this; }
        public Intent setType(string type) { this.type = type; return this; }
        public Intent setData(android.net.Uri data) { this.data = data; return this; }
        /// <summary>
        /// Adding the same name twice keeps both entries here, while Android replaces the earlier
        /// value.
        /// </summary>
        public Intent putExtra(string name, object value) { extras.Add(new KeyValuePair<string, object>(name, value)); return this; }

        public static Intent createChooser(Intent target, string title)
        {
            return new Intent().setAction("android.intent.action.CHOOSER").putExtra("android.intent.extra.INTENT", target).putExtra("android.intent.extra.TITLE", title);
        }

        public override string ToString()
        {
            var parts = new List<string> { "act=" + action };
            if (type != null) parts.Add("typ=" + type);
            if (data != null) parts.Add("dat=" + data);
            parts.AddRange(extras.Select(e => e.Key + "=" + (e.Value ?? "null")));
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }
}

namespace android.net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }

        public static Uri parse(string uriString) { return new Uri(uriString); }
        public static Uri fromParts(string scheme, string ssp, string fragment) { return new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment)); }
        public override string ToString() { return text; }
    }
}

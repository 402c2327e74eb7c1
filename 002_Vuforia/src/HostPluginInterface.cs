/*
 * Bridges Unity to Android: Awake reads a Java object from the static "_context" field of a fixed
 * Java class into the shared jo, and each public method then calls one static Java method through
 * it. When jo is null, GetScene, GetDataVersion, GetCDN and GetServiceDomain return "-1", "-2",
 * "-4" and "-5" instead of a Java answer. A successful GetScene sets the PlayerPrefs key
 * "LaunchedFromNative" to "true", and GetLocale and PluginLoadCompleted skip Java when that key
 * holds "false".
 */
using UnityEngine;
using System.Text;

public class HostPluginInterface: MonoBehaviour
{
	private static AndroidJavaObject jo;

	/// <summary>
	/// Only the first instance to wake is kept here; a later one logs an error but is not
	/// destroyed, and it still overwrites the shared jo.
	/// </summary>
	private static HostPluginInterface _instance = null;

    public static HostPluginInterface instance
    {
        get
        {
            return _instance;
        }
    }
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogError("Only one instance of this class is allowed.");
        }

		AndroidJavaClass JC;
		JC = new AndroidJavaClass("com.tordabex.ikeapot.StartUnityClass");
		if (JC == null) {
			MyDebug.Log ("JC == null");
		} else {
			jo = JC.GetStatic<AndroidJavaObject> ("_context");
		}
    }

    public string GetScene() {
        string response = "-1";

		AndroidJavaClass JC;
		JC = new AndroidJavaClass("com.tordabex.ikeapot.StartUnityClass");
		// Re-reading the field lets GetScene reach Java even if Awake has not run.
		jo = JC.GetStatic<AndroidJavaObject>("_context");

		if (jo == null)
		{
			MyDebug.Log ("GetScene: JO == NULL");
		}
		else
		{
			response = jo.CallStatic<string>("GetScene");
			// An unset key reads as an empty string, and the checks for exactly "false" treat that
			// the same as "true".
			PlayerPrefs.SetString("LaunchedFromNative", "true");
		}
        MyDebug.Log("GetScene() returns: " + response);
        return response;
    }

    public string GetProductNative() {
        // Returns an empty string without calling Java.
        string response = string.Empty;
        MyDebug.Log("GetProductNative() returns: " + response);
        return response;
    }

    public string GetLocale() {
        string response = "-3";
        // When not launched from native, the locale comes from the "Locale" key in PlayerPrefs
        // instead of from Java.
        if (PlayerPrefs.GetString("LaunchedFromNative") == "false")
        {
            MyDebug.Log("GetLocale returns: " + PlayerPrefs.GetString("Locale"));
            return PlayerPrefs.GetString("Locale");
        }
		if (jo == null)
		{
			MyDebug.Log ("GetLocale: JO == NULL");
			// Unlike the other getters, a missing jo yields an empty string rather than a numeric
			// default.
			response = string.Empty;
		}
		else
		{
			response = jo.CallStatic<string>("GetLocale");
		}
        MyDebug.Log("GetLocale() returns: " + response);
        return response;
    }

    public void PluginLoadCompleted() {
        MyDebug.Log("Called PluginLoadCompleted()");
        if (PlayerPrefs.GetString("LaunchedFromNative") == "false") return;
		if (jo == null)
		{
			MyDebug.Log ("pluginLoadCompleted: JO == NULL");
		}
		else
		{
			jo.CallStatic("pluginLoadCompleted");
		}
    }

    public string GetDataVersion() {
        string response = "-2";
		if (jo == null)
		{
			MyDebug.Log ("getDataVersion: JO == NULL");
		}
		else
		{
			response = jo.CallStatic<string>("getDataVersion");
		}
        MyDebug.Log("GetDataVersion() returns: " + response);
        return response;
    }

    public string GetCDN() {
        string response = "-4";
		if (jo == null)
		{
			MyDebug.Log ("getCDN: JO == NULL");
		}
		else
		{
			response = jo.CallStatic<string>("getCDN");
		}

        MyDebug.Log("GetCDN() returns: " + response);
        return response;
    }

    /// <summary>
    /// Both LogStats overloads pass their strings unchanged to the Java "logStats" method, which
    /// must take two or three string arguments to match.
    /// </summary>
    public void LogStats(string key, string customProps) {
        MyDebug.Log("Called LogStats(key,customprops) with key: " + key + ", customprops: " + customProps);
		if (jo == null)
		{
			MyDebug.Log ("logStats: JO == NULL");
		}
		else
		{
			jo.CallStatic("logStats",key,customProps);
		}
    }

    public void LogStats(string key, string site, string customProps) {
        MyDebug.Log("Called LogStats(key,site,customprops) with key: " + key + ", site: " + site + ", customprops: " + customProps);
		if (jo == null)
		{
			MyDebug.Log ("logStats: JO == NULL");
		}
		else
		{
			jo.CallStatic("logStats",key,site,customProps);
		}
    }

    public void ShowProductOverlay(string productId) {
        MyDebug.Log("Called ShowProductOverlay() with productID: " + productId);
		if (jo == null)
		{
			MyDebug.Log ("showProductOverlay: JO == NULL");
		}
		else
		{
			jo.CallStatic("showProductOverlay",productId);
		}
    }
    
    public void QuitPlugin() {
        MyDebug.Log("Called QuitPlugin()");
		if (jo == null)
		{
			MyDebug.Log ("QuitPlugin: JO == NULL");
		}
		else
		{
			jo.CallStatic("quitPlugin");
		}
    }

	public string GetServiceDomain() {
		string response = "-5";

		MyDebug.Log ("Called GetServiceDomain()");
		if (jo == null)
		{
			MyDebug.Log ("GetServiceDomain: JO == NULL");
		}
		else
		{
			response = jo.CallStatic<string>("getServiceDomain");
		}
		MyDebug.Log("GetServiceDomain() returns: " + response);
		return response;
	}
}

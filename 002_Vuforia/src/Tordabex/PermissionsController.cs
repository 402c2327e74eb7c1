using System;
using UnityEngine;

namespace Tordabex
{
  /// <summary>
  /// Generic permissions.  These are used to request various permissions.
  ///
  /// The permission names are lifted from the android permissions list.
  /// </summary>
  public enum Permissions
  {
    ACCESS_COARSE_LOCATION,
    ACCESS_FINE_LOCATION,
    ADD_VOICEMAIL,
    BODY_SENSORS,
    CALL_PHONE,
    CAMERA,
    GET_ACCOUNTS,
    PROCESS_OUTGOING_CALLS,
    READ_CALENDAR,
    READ_CALL_LOG,
    READ_CONTACTS,
    READ_EXTERNAL_STORAGE,
    READ_PHONE_STATE,
    READ_SMS,
    RECEIVE_MMS,
    RECEIVE_SMS,
    RECEIVE_WAP_PUSH,
    RECORD_AUDIO,
    SEND_SMS,
    USE_SIP,
    WRITE_CALENDAR,
    WRITE_CALL_LOG,
    WRITE_CONTACTS,
    WRITE_EXTERNAL_STORAGE
  }

  /// <summary>
  /// This controls all permission requests over all platforms.
  /// </summary>
  public class PermissionsController : MonoBehaviour
  {

    /// <summary>
    /// Reports the requested permission, whether it is granted, and whether the settings page may
    /// be offered.
    /// </summary>
    public delegate void PermissionCallback(
        Permissions permission,
        bool granted,
        bool hasSettingsShortcut);

    static private PermissionsController _instance;

    private PermissionCallback _permissionCallBack;

    // The permission being requested, and therefore the one that will need to be returned to
    // the caller.
    private Permissions _permission;

    // Set once the permission dialog or the settings page has taken the focus from the app.
    private bool _focusLost;

    static public PermissionsController Instance
    {
      get
      {
        // Throws rather than returning null, so callers must not use it before Awake has run.
        if (_instance == null)
        {
          throw new System.Exception("PermissionsController is not present, or otherwise not yet available");
        }
        return _instance;
      }
    }

    void Awake()
    {
      if (_instance != null)
      {
        // A later instance replaces the earlier one after the error is logged.
        MyDebug.LogError("Only one instance of this should be on the stage!");
      }
      _instance = this;
      // Being enabled marks a request in progress; Update only polls while it is set.
      enabled = false;
    }

    public void CheckPermission(Permissions permission, PermissionCallback callback)
    {
      // Only one request may be pending, because the permission and callback are stored in single
      // fields.
      if (enabled)
      {
        throw new System.Exception("Unable to check permissions when another check is still busy");
      }
      _permission = permission;
      _permissionCallBack = callback;

      // Outside the editor this path uses Android classes only; on iOS the result arrives through
      // IOSCallback instead.
      if (Application.isEditor)
      {
        MyDebug.LogWarning("Permissions always allowed in the editor.");
        RunCallback(true, false);
      }
      else
      {
        // Before version 23, permissions apply to the entire app.
        AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION");
        int sdkInt = version.GetStatic<int>("SDK_INT");
        // Below API 23 permissions are granted at install time, so the answer is always granted.
        if (sdkInt < 23)
        {
          // run callback now - no waiting.
          RunCallback(true, false);
        }
        else
        {
          AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
          AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
          string perm = AndroidPermissionString(permission);
          // Check the basic permission which returns 0 if it is granted.
          int basic = activity.Call<int>("checkCallingOrSelfPermission", perm);
          // true if permission currently set
          bool binaryPermission = (basic == 0);
          if (binaryPermission)
          {
            // Permission OK - return callback
            RunCallback(binaryPermission, false);
          }
          else
          {
            // See if the user has denied before - if so, offer the settings
            bool mightGet = activity.Call<bool>("shouldShowRequestPermissionRationale", perm);
            // When a rationale should be shown, no system prompt is made; the caller gets denied
            // with the settings flag set and decides what to show.
            if (mightGet)
            {
              // user has denied but can still ask again so it is ok to ask again
              RunCallback(binaryPermission, true);
            }
            else
            {
              // Ask
              enabled = true;
              string[] requests = { perm };
              // The request code is fixed at zero and its result is never read; the outcome comes
              // from the recheck in Update.
              activity.Call("requestPermissions", requests, 0);
            }
          }
        }
      }
    }

    /// <summary>
    /// Opens this app's system settings page and, once the app regains focus, reports the
    /// permission state through the callback.
    /// </summary>
    public void OpenSettings(Permissions permission, PermissionCallback callback)
    {
      if (enabled)
      {
        throw new System.Exception("Unable to open permission settings when another check is still busy");
      }
      _permission = permission;
      _permissionCallBack = callback;

      if (Application.isEditor)
      {
        MyDebug.LogWarning("Permissions always allowed in the editor.");
        RunCallback(true, false);
      }
      else
      {
        // Before version 23, permissions apply to the entire app.
        AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION");
        int sdkInt = version.GetStatic<int>("SDK_INT");
        if (sdkInt < 23)
        {
          // run callback now - no waiting.  This should never happen since this phase is only accessible
          // if permissions commrie in after v23, therefore this section is just here in case something
          // unexpected occurs.
          RunCallback(true, false);
        }
        else
        {
          // get the current activity
          AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
          AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
          // Set up new intent - string value hard here because should always be the same in every app.
          AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
          intentObject.Call<AndroidJavaObject>("setAction", "android.settings.APPLICATION_DETAILS_SETTINGS");
          // WHat packages we are interested in
          string packageName = activity.Call<string>("getPackageName");
          // Set up data structure of how to show the packages - here we are just adding the package name to the intent
          AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
          AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null);
          intentObject.Call<AndroidJavaObject>("setData", uriObject);
          activity.Call("startActivity", intentObject);

          // Wait for the application to revert to being on the top - in which case check permission again.
          enabled = true;
        }
      }
    }

    /// <summary>
    /// Expects a message containing "granted:t" and "settings:t" flags; any other text counts as
    /// false.
    /// </summary>
    void IOSCallback(string msg)
    {
      // Decode the msg, since the messaging is returned via string.
      bool granted = msg.Contains("granted:t");
      bool hasSettingsShortcut = msg.Contains("settings:t");
      RunCallback(granted, hasSettingsShortcut);
    }

    private void RunCallback(bool granted, bool hasSettingsShortcut)
    {
      // A null callback means the result is silently dropped.
      if (_permissionCallBack != null)
      {
        _permissionCallBack(_permission, granted, hasSettingsShortcut);
      }
    }


    void Update()
    {
      // The dialog or the settings page takes the focus some frames after the request, so the
      // check waits until the app has lost the focus and has it back.
      if (!Application.isFocused)
      {
        _focusLost = true;
      }
      // Runs once per pending request: disabling first stops any repeat check on the next frame.
      if (_focusLost && Application.isFocused)
      {
        _focusLost = false;
        enabled = false;
        // Get permission again and return via callback.
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
        string perm = AndroidPermissionString(_permission);
        // Check the basic permission which returns 0 if it is granted.
        int basic = activity.Call<int>("checkCallingOrSelfPermission", perm);

        // The settings flag is always true here, so a denial after this point can again offer the
        // settings page.
        RunCallback(basic == 0, true);
      }
    }

    /// <summary>
    /// For example CAMERA becomes "android.permission.CAMERA", so enum names must match the Android
    /// names exactly.
    /// </summary>
    private string AndroidPermissionString(Permissions permission)
    {
      // Get the string appropriate for android
      return "android.permission." + permission.ToString();
    }
  }
}

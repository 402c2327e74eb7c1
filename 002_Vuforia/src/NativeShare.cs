/*
 * Opens the Android share sheet for a room photo. A stats event is logged first. Then an
 * ACTION_SEND intent carrying the image file and the text is wrapped in a chooser and started from
 * Unity's current activity. The two parameterless overloads take the photo path of the previewed
 * room or the current room from RoomController, and pass no text or subject.
 */
using UnityEngine;


public class NativeShare : MonoBehaviour
{
   static NativeShare _instance = null;

    public static NativeShare instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// The first instance to wake becomes the shared one; later instances leave it unchanged.
    /// </summary>
    void Awake ()
    {
        if (_instance == null) {
            _instance = this;
        }
    }

	public void SharePreview () {
		Share(null, RoomController.instance.CurrentlyPreviewedRoom._photoLocation, null, string.Empty);
    }

	public void Share () {
		Share(null, RoomController.instance.CurrentRoom._photoLocation, null, string.Empty);
    }

	public void Share ( string shareText, string imagePath,
		string url,  string subject = "") {
		string json = "{\"navigation_event\": \"tap\"," +
					  "\"site_level_1\": \"piyr\"," +
					  "\"page_name\": \"piyr\"," +
					  "\"previous_page_name\": \"piyr\", " +
					  "\"popup_name\": \"share_dialog_share_to\"}";
			HostPluginInterface.instance.LogStats("link", "piyr", json);
        // Create intent for action send
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction",
			intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass =
				new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject =
				uriClass.CallStatic<AndroidJavaObject>(
					"parse", "file://" + imagePath);

			intentObject.Call<AndroidJavaObject>("putExtra",
				intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);


        // Set the type of sharing that is happening
		intentObject.Call<AndroidJavaObject>("setType", "image/png");

        // Add data to the intent, the receiving app will decide what to do with it.
			intentObject.Call<AndroidJavaObject>("putExtra",
				intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);


		AndroidJavaClass unity = new AndroidJavaClass(
			"com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.
				GetStatic<AndroidJavaObject>("currentActivity");


		// The chooser title is subject, which both overloads above leave empty.
		AndroidJavaObject chooser = intentClass.
			CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
		currentActivity.Call("startActivity", chooser);

    }

}

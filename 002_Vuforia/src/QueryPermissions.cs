/*
 * Checks one configured permission a second after start and reacts to the result in OnCheck. When
 * it is granted, OnCheck initializes Vuforia and its device tracker, activates the AR camera,
 * resets tracking and continues the splash. When it is denied with no settings shortcut, OnCheck
 * returns to the catalogue. Otherwise it shows an alert whose buttons either return to the
 * catalogue or close the alert and open the app settings, and that outcome comes back to OnCheck.
 */
using System.Collections;
using UnityEngine;
using Tordabex;
using Vuforia;

public class QueryPermissions : MonoBehaviour {
  public GameObject Succes;
  public GameObject FailedWSettings;
  public GameObject FailedWOSettings;
  public bool TriedSettings = false;
  public SplashBehaviour Splash;

  public Permissions permission;

  void Start () {
    StartCoroutine(TestRequest());
	}

  private IEnumerator TestRequest() {
    yield return new WaitForSeconds(1f);
    PermissionsController.Instance.CheckPermission(permission, OnCheck);
  }
	
  private void OnCheck(Permissions p, bool granted, bool hasSettingsShortcut) {
    if (granted) {
      MyDebug.Log("INITIALIZING VUFORIA");
      VuforiaRuntime.Instance.InitVuforia();
      TrackerManager.Instance.InitTracker<DeviceTracker>();
      PIYRController.instance.ArCam.SetActive(true);
      StartCoroutine(PIYRController.instance.ResetTracking(100f));
      Splash.Start2();
    } else if (!hasSettingsShortcut) {
      PIYRController.instance.ReturnToCatalogue();
    } else {
      AlertController.instance.CreateAlert("modal_Camera_permission", new string[] {"modal_Camera_permission_Back", "modal_Camera_permission_Allow"}, new System.Action[] {PIYRController.instance.ReturnToCatalogue, CloseAlertOpenSettings}, true);
    }
  }
  void CloseAlertOpenSettings() {
    AlertController.instance.RemoveAlert();
    TrySettings();
  }

	public void TrySettings () {
    TriedSettings = true;
    PermissionsController.Instance.OpenSettings(permission, OnCheck);
	}
}

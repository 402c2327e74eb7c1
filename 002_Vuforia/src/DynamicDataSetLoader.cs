using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Vuforia;
using UnityEngine;

//Sample Script for dynamically loading image target sets at runtime

public class DynamicDataSetLoader : MonoBehaviour {

    public GameObject augmentationObject;

	//to keep track of last loaded data
    public string dataSetName = string.Empty;

    // Use this for initialization
    private void Start() {
	    VuforiaARController.Instance.RegisterVuforiaStartedCallback(LoadDataSet);

    }

	/// <summary>
	/// Copies the fields and writable properties T declares from other onto comp; returns null when
	/// the runtime types differ. Property setters that throw are skipped silently.
	/// </summary>
	public static T GetCopyOf<T>(Component comp, T other) where T : Component
	{
		Type type = comp.GetType();
		if (type != other.GetType()) return null; // type mis-match
		BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Default | BindingFlags.DeclaredOnly;
		PropertyInfo[] pinfos = typeof(T).GetProperties(flags);
		foreach (var pinfo in pinfos) {
			if (pinfo.CanWrite) {
				try {
					pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
				}
				catch { }
			}
		}
		FieldInfo[] fields = typeof(T).GetFields(flags);
		foreach (var field in fields) {
			field.SetValue(comp, field.GetValue(other));
		}
		return comp as T;
	}

    /// <summary>
    /// Runs once Vuforia has started, because the tracker and data set are unavailable before then.
    /// </summary>
    private void LoadDataSet() {
	    ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
	    DataSet dataSet = tracker.CreateDataSet();

	    dataSet.Load(dataSetName);
		IEnumerable<TrackableBehaviour> tbs = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
		List<GameObject> objectsToDisable = new List<GameObject>();

		foreach (TrackableBehaviour tb in tbs) {
			// Behaviours made by loading the data set carry this default name; each one is copied
			// onto the tracking handler and its own object disabled.
			if (tb.name == "New Game Object") {
				MyDebug.Log(tb.TrackableName);
				ImageTargetBehaviour itb = PIYRController.instance.TrackingHandler.gameObject.AddComponent<ImageTargetBehaviour>();
				GetCopyOf<TrackableBehaviour>(itb, tb);
				objectsToDisable.Add(tb.gameObject);

				// The data set is activated once, at the first match; the tracker is stopped
				// before activating it and started again afterwards.
				if (objectsToDisable.Count > 1) continue;
				tracker.Stop();

				// Activate the dataset
				if(!tracker.ActivateDataSet(dataSet)) {
					MyDebug.Log("<color=yellow>Failed to Activate DataSet: " + dataSetName + "</color>");
				}

				if(!tracker.Start()) {
					MyDebug.Log("<color=yellow>Tracker Failed to Start.</color>");
				}
			}
		}		

		// Every matching object is disabled.
		foreach (GameObject objectToDisable in objectsToDisable) {
			objectToDisable.SetActive (false);
		}
    }
	
}

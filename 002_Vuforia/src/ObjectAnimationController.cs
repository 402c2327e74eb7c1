using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves an object between its start pose and an end pose as a 0-to-1 progress value driven by two
/// trigger objects.
/// </summary>
public class ObjectAnimationController : MonoBehaviour {
	public enum AnimationCurveType { Linear, Sine }
	public float AnimationSpeed = 1f;

	/// <summary>
	/// Static, so the curve choice applies to every controller at once.
	/// </summary>
	public static AnimationCurveType CurveType { get; set;}
	public float animationProgress;

	public void Toggle(){
		// Only the active trigger decides direction; if neither is active (mid-animation) a toggle
		// is ignored.
		if (TriggerA.activeSelf) {
			animationDelta = 1f;
		}else if (TriggerB.activeSelf) {
			animationDelta = -1f;
		}
	}

	//simulationTriggers hold a reference to their controller, so that the animation does not
	//have to be referenced by controllers
	public GameObject TriggerA;
	public GameObject TriggerB;

	//The object that is shown and defines the animation
	public GameObject RootObjectHiddenAtStart;
	public Transform AnimatedObjectAtStart;	//This is used to copy the position and rotation to the actual visible object
	public Transform AnimationEnd;	//Defines the end position and rotation of the animation

	//private stuff
	private Vector3 AnimationPosStart;	//internal backup of the original position of the animated object
	private Quaternion AnimationRotStart;//internal backup of the original rotation of the animated object

	void Awake(){
		animationProgress = 0f;
	}

	void Start(){
		// World pose captured once at Start; moving the object later does not change the start of
		// the animation.
		AnimationPosStart = AnimatedObjectAtStart.position;
		AnimationRotStart = AnimatedObjectAtStart.rotation;

		//Once more: Ensure that animation not active
		if (RootObjectHiddenAtStart != null) {
			RootObjectHiddenAtStart.SetActive (false);
		}
			
		UpdateStates ();
	}

	//Detect if animation reached end or start, and deactivate simulationTriggers accordingly
	void UpdateStates(){
		bool triggerA, triggerB;
		// The 0.1 and 0.9 bands hide both triggers mid-animation so it cannot be reversed until it
		// is near an end.
		if (animationProgress > 0.9f) {
			triggerA = false;
			triggerB = true;
		}else if (animationProgress < 0.1f) {
			triggerA = true;
			triggerB = false;
		}else{
			triggerA = false;
			triggerB = false;
		}
		if (TriggerA.activeSelf != triggerA) {
			TriggerA.SetActive (triggerA);
		}
		if (TriggerB.activeSelf != triggerB) {
			TriggerB.SetActive (triggerB);
		}
	}

	bool hasBeenActivePreviously;

	void EnsureObjectActiveness(){
		if (RootObjectHiddenAtStart != null) {
			// At zero progress the root is hidden; any positive progress shows it.
			if (animationProgress <= 0f) {//Should be inactive?
				if (RootObjectHiddenAtStart.activeSelf) {
					RootObjectHiddenAtStart.SetActive (false);
				}
			} else {//Must be active
				if (!RootObjectHiddenAtStart.activeSelf) {
					RootObjectHiddenAtStart.SetActive (true);
					// The environment map is copied only the first time the root becomes visible.
					if (!hasBeenActivePreviously) {
						ApplyEnvironmentMapFromScene ();
					}
					hasBeenActivePreviously = true;
				}
			}
		}
	}

	/* Look for any material in scene, and if it has an environmentmap, take it
	 * and apply it to all materials inside our animation
	 */ 
	void ApplyEnvironmentMapFromScene(){
		Texture envMap = null;
		GameObject[] rootObjects = SceneManager.GetActiveScene ().GetRootGameObjects ();

		//Search for env map
		foreach (GameObject go in rootObjects) {
			MeshRenderer[] renderers = go.GetComponentsInChildren<MeshRenderer> ();
			foreach (MeshRenderer renderer in renderers) {
				// Takes the first non-null "_RSRM" texture found among root objects in scene
				// order.
				foreach (Material mat in renderer.sharedMaterials) {
					if (mat.HasProperty ("_RSRM")) {
						envMap = mat.GetTexture ("_RSRM");
						if (envMap != null) {
							break;
						}
					}
				}
				if (envMap != null) {
					break;
				}
			}
			if (envMap != null) {
				break;
			}
		}

		// apply env map to animated objects
		if (envMap != null) {
			MeshRenderer[] renderers = RootObjectHiddenAtStart.GetComponentsInChildren<MeshRenderer> ();
			foreach (MeshRenderer renderer in renderers) {
				foreach (Material mat in renderer.sharedMaterials) {
					if (mat.HasProperty ("_RSRM")) {
						// Sets shared materials, so every other renderer using them changes too.
						mat.SetTexture ("_RSRM", envMap);
					}
				}
			}
		} else {
			Debug.LogWarning ("Failed to apply environment map from elsewhere in the scene");
		}
			
	}

	float prevAnimationProgress;
	float animationDelta;

	void Update(){
		//Handle changes in animation progress due to button triggers
		if (animationDelta != 0f) {
			// Uses fixed frame time in Update, so speed depends on frame rate; at speed 1 and 0.02
			// s per step it takes 50 frames to finish.
			animationProgress += animationDelta * AnimationSpeed * Time.fixedDeltaTime;
			// Stops at either end and clamps overshoot into 0 to 1.
			if (animationProgress >= 1f || animationProgress <= 0f) {
				animationDelta = 0f;
                if(animationProgress > 1f)
                {
                    animationProgress = 1f;
                }
                else if (animationProgress < 0f)
                {
                    animationProgress = 0f;
                }
			}
			UpdateStates ();
		}

		//Apply animation if animation progress changed by any external source
		if (animationProgress != prevAnimationProgress) {
			EnsureObjectActiveness ();

			float t = animationProgress;
			switch (CurveType) {
			default:
			case AnimationCurveType.Linear:
				break;
			case AnimationCurveType.Sine:
				// Sine easing, for example 0.5 progress gives 0.5 and 0.25 gives about 0.146.
				t = 0.5f - Mathf.Cos (Mathf.Clamp01 (animationProgress) * Mathf.PI) * 0.5f;
				break;
			}
			AnimatedObjectAtStart.position = Vector3.Lerp (AnimationPosStart, AnimationEnd.position, t);
			AnimatedObjectAtStart.rotation = Quaternion.Slerp (AnimationRotStart, AnimationEnd.rotation, t);
			prevAnimationProgress = animationProgress;
		}
	}
}

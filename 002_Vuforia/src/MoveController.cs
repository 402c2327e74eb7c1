using UnityEngine;

/// <summary>
/// Drives the camera from a gyroscope or touch attitude source plus on-screen sticks, and toggles
/// object animations tapped in the scene.
/// </summary>
public class MoveController : MonoBehaviour {
	public float StickRotateSpeed;
	public Camera UnityCamera;
	public GvrHead Head;
	public SphereCollider CameraCollider;
	public RectTransform SceneTouchRegion;
	public RectTransform TranslationStickRegion;
	public RectTransform RotationStickRegion;

	public void ToggleRotationStick(bool active){
		RotationStickRegion.gameObject.SetActive(active);
	}

	/// Defines the movement vector as derived from the translation stick
	public Vector2 TranslationOffset{
		// The inputs are read once a frame, in Update; a property read has no side effects.
		get {
			return _translationOffset;
		}
	}

	/// Defines the rotation offset as derived from the rotation stick
	public Vector2 RotationOffset{
		get {
			return _rotationOffset;
		}
	}

	/// Defines the orientation output due to the attitude source and used rotation stick
	public Quaternion CurrentOrientation{
		get {
			return _currentOrientation;
		}
	}

	/// Defines whether the user may change the controller offsets by using the control regions
	public bool Interactable { get; set; }

	/// Change the yaw offset of current camera orientation to fit exactly the given angle.
	/// This might be useful to fit the controller orientation for instance with scene content.
	public void SetYawBase(float yaw){
		// Recomputes and applies the orientation at once so the camera does not visibly blend
		// toward the new yaw.
		attitudeSource.SetYawBase (yaw);
		UpdateInputs ();
		UnityCamera.transform.localRotation = _currentOrientation;
	}

	// Internal interface to provide the used rotation values due to chosen attitude source
	private interface AttitudeSource{
		Quaternion GetAttitude(Vector2 delta);
		void SetYawBase(float yawBase);
	}

	/// <summary>
	/// Combines the gyro head rotation with a yaw made of a settable base and accumulated stick
	/// yaw, less the first head yaw.
	/// </summary>
	private class GyroSource : AttitudeSource{
		private Quaternion headOrientation;
		private float headStartYaw;
		private float yawBase;
		private float yawOffset;
		private DeviceOrientation lastOrientation;
		private bool firstHeadUpdate = true;
		private Quaternion currentOrientationCorrection = Quaternion.identity;

		public GyroSource(MoveController mc){
			// Subscribes to head updates for the life of the source; there is no unsubscribe.
			mc.Head.OnHeadUpdated += HeadUpdated;
		}

		void HeadUpdated(GameObject head){
			headOrientation = head.transform.localRotation;
			// Only the first head sample sets the starting yaw.
			if (firstHeadUpdate) {
				headStartYaw = headOrientation.eulerAngles.y;
				firstHeadUpdate = false;
			}
		}

		public void SetYawBase(float yawBase){
			this.yawBase = yawBase;
			// Resetting the stick offset makes the given yaw take effect exactly.
			yawOffset = 0f;
		}

		void EnsureOrientationCorrectness(){
			DeviceOrientation currentOrientation = Input.deviceOrientation;
			// Only a change of orientation recomputes the correction; FaceUp, FaceDown and Unknown
			// keep the previous one.
			if (currentOrientation != lastOrientation) {
				lastOrientation = currentOrientation;
				switch (currentOrientation) {
				case DeviceOrientation.Portrait:
					currentOrientationCorrection = Quaternion.identity;
					break;
				case DeviceOrientation.PortraitUpsideDown:
					currentOrientationCorrection = Quaternion.Euler(0f, 0f, 180f);
					break;

				case DeviceOrientation.LandscapeLeft:
					currentOrientationCorrection = Quaternion.Euler(0f, 0f, 90f);
					break;
				case DeviceOrientation.LandscapeRight:
					currentOrientationCorrection = Quaternion.Euler(0f, 0f, 270f);
					break;
				}
			}
		}

		public Quaternion GetAttitude(Vector2 delta){
			EnsureOrientationCorrectness ();
			yawOffset += delta.x;
			// The head already carries its starting yaw, so it is taken off: at the start the view
			// looks along yawBase.
			Quaternion yaw = Quaternion.AngleAxis (yawBase + yawOffset - headStartYaw, Vector3.up);
			// Order matters: yaw is applied in world space first, the screen-roll correction last
			// in local space.
			return yaw*headOrientation*currentOrientationCorrection;
		}
			
	}

	private class TouchSource : AttitudeSource{
		private float yawBase;
		private float yaw;
		private float pitch;
		public Quaternion GetAttitude(Vector2 delta){
			yaw += delta.x;
			// Stick up lowers pitch, down to straight up or down and no further.
			pitch = Mathf.Clamp (pitch - delta.y, -90f, 90f);
			return Quaternion.Euler (pitch,yawBase+yaw,0f);
		}
		public void SetYawBase(float yawBase){
			this.yawBase = yawBase;
		}
	}
		
	private AttitudeSource attitudeSource;

	private Vector2 _translationOffset;
	private Vector2 _rotationOffset;
	private Quaternion _currentOrientation;

	//For object interactions
	private RaycastHit[] hits = new RaycastHit[10];
	private bool wasInteractingWithScene;
	private bool lerp = true;

	// internal physical controlled camera setup
	private Rigidbody body;

	// Internal stick state logic helper, allowing for raw and normalized values
	private TouchMovementHelper touchHelper;

	// instantiate helper objects
	void Awake(){
		body = CameraCollider.attachedRigidbody;
		// Choose according attitude source type
		if (SystemInfo.supportsGyroscope) {
			attitudeSource = new GyroSource (this);
		}else{
			attitudeSource = new TouchSource ();
		}

		// Always instantiate the touch helper
		touchHelper = new TouchMovementHelper (this);

		// And set to controller to non interactable by default
		Interactable = false;
	}

	public void ToggleLerp(){
		lerp = !lerp;
	}

	/// ensure rotation follows the attitude source into account and apply physical horizontal forces. Ensure that object interactions are detected.
	void Update () {
		UpdateInputs ();

		
		if (lerp)
        	UnityCamera.transform.localRotation = Quaternion.Lerp(UnityCamera.transform.localRotation, _currentOrientation,0.75f);
		else
			UnityCamera.transform.localRotation = _currentOrientation;

        Vector2 translate = TranslationOffset;
		// Zero stick input applies no force, so the body only slows by its own drag.
		bool moving = translate.sqrMagnitude > 0f;
		
		if (moving) {
			// The force follows the camera's full rotation, so a pitched camera also pushes
			// vertically; the frame time keeps the push per second the same at any frame rate.
			Vector3 forceDirection = UnityCamera.transform.localRotation * new Vector3 (translate.x, 0, translate.y) * Time.deltaTime;
			body.AddForce (forceDirection, ForceMode.Impulse);
		}
    }

	//internal update logic ensuring that control sticks are in usable bounds etc.
	private void UpdateInputs(){
		if (Interactable) {
			touchHelper.Update ();
			_translationOffset = Clamp (touchHelper.CurrentTranslation);
			_rotationOffset = Clamp (touchHelper.CurrentRotation);
		} else {//Cannot interact atm? Reset anything
			_translationOffset = Vector2.zero;
			_rotationOffset = Vector2.zero;
		}

		// Stick rotation is scaled into degrees of yaw change for this frame.
		_currentOrientation = attitudeSource.GetAttitude (_rotationOffset * StickRotateSpeed);

		//Handle button select
		Vector2 sceneSelectPos;
		bool interactingWithScene = touchHelper.SceneSelectPosition (out sceneSelectPos);
		// Only the press edge (not-touching to touching) toggles an animation, so holding a touch
		// triggers once.
		if (Interactable && wasInteractingWithScene != interactingWithScene) {
			if (interactingWithScene) {
				ObjectAnimationController anim = GetAnimationUnderPosition (sceneSelectPos);
				if (anim != null) {
					anim.Toggle ();
				}
			}
		}
		wasInteractingWithScene = interactingWithScene;
	}

	//Find if a sleected screen position intersects an animation trigger object
	private ObjectAnimationController GetAnimationUnderPosition(Vector2 screenPosition){
		int foundHits;
		Ray screenRay = UnityCamera.ScreenPointToRay (screenPosition);

		// At most 10 hits are considered, in no guaranteed order; the first WorldButton found
		// wins.
		foundHits = Physics.RaycastNonAlloc (screenRay, hits);

		for(int i = 0; i < foundHits; ++i){
			WorldButton worldButton = hits[i].collider.gameObject.GetComponent<WorldButton> ();
			if (worldButton != null) {
				return worldButton.parentController;
			}
		}
		return null;
	}

	// Clamp given vector to at most unit length
	private static Vector2 Clamp(Vector2 v){
		// Longer vectors are normalized, for example (3,4) becomes (0.6,0.8); shorter ones are
		// kept.
		if (v.sqrMagnitude > 1f) {
			v.Normalize ();
		}
		return v;
	}
}

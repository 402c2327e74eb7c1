/*
 * Steps a mode value forward by one every secondsToTransition seconds, starting from TwoD, and
 * stops once it reaches Immsersive. With the default of 1, the switch happens about one second
 * after the level loads.
 */
using UnityEngine;
using UnityEngine.VR;

public class TransitionToVR : MonoBehaviour {
    enum Mode{ TwoD, Immsersive, VR};
    float transitionTime;
    Mode mode;
    public float secondsToTransition = 1.0f;

    Transform camTransform;
    bool once = true;
	// Use this for initialization
	void Start () {
        transitionTime = Time.timeSinceLevelLoad + secondsToTransition;
        camTransform = Camera.main.GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
        // In Immsersive mode with VR off, the main camera copies the center-eye tracked pose each
        // frame.
        if (mode == Mode.Immsersive && VRSettings.enabled == false)
        {
            camTransform.localPosition = InputTracking.GetLocalPosition(VRNode.CenterEye);
            camTransform.localRotation = InputTracking.GetLocalRotation(VRNode.CenterEye);
        }
        
        if (once && Time.timeSinceLevelLoad > transitionTime)
        {
            transitionTime = Time.timeSinceLevelLoad + secondsToTransition;
            int current = (int)mode;
            current++;
            current %= 3;
            mode = (Mode)current;
            if (mode == Mode.TwoD)
            { }
            else if (mode == Mode.Immsersive)
            {
                once = false;
            }
        }
    }
}

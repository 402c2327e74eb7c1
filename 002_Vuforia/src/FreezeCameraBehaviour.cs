using UnityEngine;
using Vuforia;

public class FreezeCameraBehaviour : MonoBehaviour {

    private bool _frozen;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// Each call flips between pausing and resuming the camera image.
    /// </summary>
    public void FreezeCamera()
    {
        _frozen = !_frozen;
        VuforiaRenderer.Instance.Pause(_frozen);
    }


}

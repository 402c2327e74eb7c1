/*
 * A MonoBehaviour whose Start and Update do nothing, so it has no effect.
 */
using UnityEngine;

public class iTweenAnimator : MonoBehaviour {

    void Start () {
		
	}
	
	void Update () {
    }
}

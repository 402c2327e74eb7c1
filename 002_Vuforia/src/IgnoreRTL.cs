using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour of its own; scripts may only check for its presence.
/// </summary>
public class IgnoreRTL : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}

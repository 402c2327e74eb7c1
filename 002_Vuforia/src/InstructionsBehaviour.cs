using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds no behaviour yet.
/// </summary>
public class InstructionsBehaviour : MonoBehaviour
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

using UnityEngine;

/// <summary>
/// Holds no behaviour yet.
/// </summary>
public class ProductBarBehaviour : MonoBehaviour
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

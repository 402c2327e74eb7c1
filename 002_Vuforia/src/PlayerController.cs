using UnityEngine;

/// <summary>
/// Empty component with no behaviour; it can be removed only if no scene or prefab refers to it.
/// </summary>
public class PlayerController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }
}

using UnityEngine;

/// <summary>
/// Scene object PIYRController holds a reference to; no member of it is used.
/// </summary>
public class SystemInfoHelper : MonoBehaviour
{
}

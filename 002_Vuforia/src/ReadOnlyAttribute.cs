using UnityEngine;

/// <summary>
/// Marker attribute for fields shown but not edited in the inspector.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{

}

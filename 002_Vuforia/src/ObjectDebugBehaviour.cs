/*
 * Each frame after all Update calls, shows the local position, rotation as Euler angles and scale
 * of the most recently added model under either the marker-tracked or the markerless root,
 * choosing the root by PIYRController's current marker setting; with no such model the text is
 * cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectDebugBehaviour : MonoBehaviour
{
    [SerializeField]
    private Text _debugText;
    [SerializeField]
    private Transform _markerTracking;
    [SerializeField]
    private Transform _markerlessTracking;

    void Start()
    {
        // Any missing reference switches the component off, so LateUpdate never runs against a
        // null field.
        if (_debugText == null || _markerTracking == null || _markerlessTracking == null)
        {
            enabled = false;
        }
    }

    void LateUpdate()
    {
        string debugString = string.Empty;
        Transform child = null;
        // The first child is ImageTargetFound, which is always kept, so the last placed model is the
        // last child once there is more than one.
        if (PIYRController.instance.UsingMarker)
        {
            if (_markerTracking.childCount > 1)
            {
                child = _markerTracking.GetChild(_markerTracking.childCount - 1);
            }
        }
        else
        {
            if (_markerlessTracking.childCount > 1)
            {
                child = _markerlessTracking.GetChild(_markerlessTracking.childCount - 1);
            }
        }

        if (child != null)
        {
            debugString = "pos: " + child.localPosition + "\nrot: " + child.localRotation.eulerAngles + "\nsca: " + child.localScale;
        }
        _debugText.text = debugString;
    }
}

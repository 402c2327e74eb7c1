using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the local position, rotation and scale of the placed model under whichever tracking root
/// is active, as a debug overlay.
/// </summary>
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
        // All three references are used every frame, so the component switches itself off rather
        // than throwing when any is unassigned.
        if (_debugText == null || _markerTracking == null || _markerlessTracking == null)
        {
            enabled = false;
        }
    }

    void LateUpdate()
    {
        string debugString = string.Empty;
        Transform child = null;
        // Only the first child is read, so the placed model must be child zero of the tracking
        // root.
        if (PIYRController.instance.UsingMarker)
        {
            if (_markerTracking.childCount > 0)
            {
                child = _markerTracking.GetChild(0);
            }
        }
        else
        {
            if (_markerlessTracking.childCount > 0)
            {
                child = _markerlessTracking.GetChild(0);
            }
        }

        if (child != null)
        {
            debugString = "pos: " + child.localPosition + "\nrot: " + child.localRotation.eulerAngles + "\nsca: " + child.localScale;
        }
        _debugText.text = debugString;
    }
}

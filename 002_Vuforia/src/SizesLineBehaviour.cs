using UnityEngine;

public class SizesLineBehaviour : MonoBehaviour
{

    [SerializeField] private bool _height;

    /// <summary>
    /// Runs in LateUpdate so it follows any movement made in Update this frame.
    /// </summary>
    void LateUpdate()
    {
        Vector3 targetAngles = transform.localEulerAngles;
        // LookAt is only used to read the angles toward the camera. Width and depth lines keep
        // their yaw and mirror the pitch.
        transform.LookAt(Camera.main.transform.position);
        targetAngles = new Vector3(_height ? transform.localEulerAngles.x : -transform.localEulerAngles.x,
            _height ? transform.localEulerAngles.y : targetAngles.y, targetAngles.z);

        if (_height)
        {
            // Height lines snap to facing front or back, 0° or 180° yaw and roll, instead of
            // turning freely; Euler yaw runs from 0 to 360, so back is between 90 and 270.
            if (targetAngles.y > 90 && targetAngles.y < 270)
            {
                targetAngles.y = 180;
                targetAngles.z = 180;
            }
            else
            {
                targetAngles.y = 0;
                targetAngles.z = 0;
            }
        }

        transform.localEulerAngles = targetAngles;
    }
}

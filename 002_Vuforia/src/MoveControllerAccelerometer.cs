/*
 * Tilts the main camera's parent each frame to match the device's gravity reading.
 * Input.acceleration becomes a pitch and a roll, and the raw vector and the angles are written to
 * four on-screen texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveControllerAccelerometer : MonoBehaviour {

    public Text t1;
    public Text t2;
    public Text t3;
    public Text t4;

	void Start () {
		
	}

    void Update ()
    {
        t1.text = Input.acceleration.ToString();

        Camera.main.transform.parent.localRotation = ComputePitchRollQuaternionFromGravityVector(Input.acceleration);

        t2.text = ComputePitchRollQuaternionFromGravityVector(Input.acceleration).eulerAngles.ToString();
    }


    public void ComputePitchRollFromVector(Vector3 gravity, out float pitchAngle, out float rollAngle)
    {
        // Pitch is the angle of gravity out of the screen plane: (0, -1, 0) gives xyLength 1 and
        // pitch 0, while (0, 0, -1) gives -90 degrees.
        float xyLength = Mathf.Sqrt((gravity.x * gravity.x) + (gravity.y * gravity.y));
        pitchAngle = Mathf.Atan2(gravity.z, xyLength);
        rollAngle = 0;
        // When the device lies flat, gravity has almost no x or y part and the roll direction is
        // undefined, so roll stays 0. Upright, (-1, 0, 0) gives -atan2(-1, 0), that is 90 degrees.
        if (xyLength > 0.001f)
        {
            rollAngle = -1.0f * Mathf.Atan2(gravity.x, -gravity.y);
        }
    }

    public Quaternion ComputePitchRollQuaternion(float pitchAngle, float rollAngle)
    {
        // Pitch rotation is around the negative X axis (rotation is right-handed)
        Quaternion pitchQ = Quaternion.AngleAxis(-1.0f * pitchAngle * 180 / Mathf.PI, Vector3.right);

        // Roll rotation is around the positive Z axis (rotation is right-handed)
        Quaternion rollQ = Quaternion.AngleAxis((rollAngle * 180 / Mathf.PI), Vector3.forward);

        t3.text = pitchQ.eulerAngles.ToString();
        t4.text = rollQ.eulerAngles.ToString();
        
        // The right operand is applied first, so the roll about Z happens before the pitch about
        // X.
        return pitchQ * rollQ;
    }


    public Quaternion ComputePitchRollQuaternionFromGravityVector(Vector3 gravity)
    {
        float pitchAngle;
        float rollAngle;
        ComputePitchRollFromVector(gravity, out pitchAngle, out rollAngle);
        return ComputePitchRollQuaternion(pitchAngle, rollAngle);
    }
}

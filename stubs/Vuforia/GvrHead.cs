// Stands in for Google VR's GvrHead: its local rotation follows Input.gyro.attitude when there is a gyroscope.
using System;
using UnityEngine;

public class GvrHead : MonoBehaviour
{
    public event Action<GameObject> OnHeadUpdated;

    void Update()
    {
        if (SystemInfo.supportsGyroscope) transform.localRotation = Input.gyro.attitude;
        if (OnHeadUpdated != null) OnHeadUpdated(gameObject);
    }
}

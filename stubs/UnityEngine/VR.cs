// Stands in for UnityEngine.VR: no VR device; the centre eye turns with the gyroscope's attitude when there is one.
namespace UnityEngine.VR
{
    public enum VRNode { CenterEye }

    public static class VRSettings
    {
        public static bool enabled { get { return false; } }
    }

    public static class InputTracking
    {
        public static Vector3 GetLocalPosition(VRNode node) { return Vector3.zero; }
        public static Quaternion GetLocalRotation(VRNode node) { return SystemInfo.supportsGyroscope ? Input.gyro.attitude : Quaternion.identity; }
    }
}

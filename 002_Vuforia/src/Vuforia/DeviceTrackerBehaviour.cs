using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// Tracker that provides position and orientation of the device in the real-world, including an option to configure anchors.
    /// </summary>
    /// <remarks>
    /// The advantage of using the <see cref="Pose"/> directly over a components like the <see cref="PositionalDeviceTracker"/> 
    /// is the option for filtering, faster reaction to quick device motions, and an interface to setup world anchors.
    /// </remarks>
    [AddComponentMenu("Vuforia/Device Tracker/DeviceTrackerBehaviour")]
    public class DeviceTrackerBehaviour : DeviceTrackerAbstractBehaviour
    {
    }
}

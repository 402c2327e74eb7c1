using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A component that represents cloud recognition.<br/>
    /// For more information, read about <a href="https://library.vuforia.com/articles/Solution/Using-Cloud-Recognition-in-Unity.html">cloud recognition</a>.
    /// </summary>
    [AddComponentMenu("Vuforia/Cloud Recognition/CloudRecoBehaviour")]
    public class CloudRecoBehaviour : CloudRecoAbstractBehaviour
    {}
}

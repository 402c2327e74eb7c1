using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A component that represents a plane used to render the camera feed. Renders the video background.<br/>
    /// For more information, read about <a href="https://library.vuforia.com/articles/Solution/Viewing-the-Camera-Feed-in-Unity.html">viewing the camera feed</a>.
    /// </summary>
    [AddComponentMenu("Vuforia/Core/BackgroundPlaneBehaviour")]
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
    }
}

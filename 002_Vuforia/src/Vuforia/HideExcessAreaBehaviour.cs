using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A component that represents the video background's hide excess area. Only applicable on iOS.
    /// </summary>
    /// <remarks>
    /// For more information, read about <a href="https://library.vuforia.com/articles/Training/ios-optimization-framework.html">optimizing on iOS</a>.
    /// </remarks>
    [AddComponentMenu("Vuforia/Core/HideExcessAreaBehaviour")]
    public class HideExcessAreaBehaviour : HideExcessAreaAbstractBehaviour
    {
    }
}

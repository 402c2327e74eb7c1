using UnityEngine;
using System;

using Object = UnityEngine.Object;

namespace Vuforia 
{
    /// <summary>
    /// A component that represents an image-based target.<br/>
    /// For more information read about <a href="https://library.vuforia.com/articles/Training/image-targets-guide.html">image targets</a>.
    /// </summary>
    [AddComponentMenu("Vuforia/Targets/ImageTarget")]
    public class ImageTargetBehaviour : ImageTargetAbstractBehaviour
    {
        // Image Targets are created manually and should be provided with an ImageTarget reference to hook up to.
    }
}

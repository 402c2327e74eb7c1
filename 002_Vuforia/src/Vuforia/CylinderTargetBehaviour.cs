using UnityEngine;

namespace Vuforia
{     
    /// <summary>
    /// A component that represents a cylinder-shaped target.<br/>
    /// For more information read about <a href="https://library.vuforia.com/articles/Solution/Cylinder-Targets.html">cylinder targets</a>.
    /// </summary>
    [AddComponentMenu("Vuforia/Targets/CylinderTarget")]
    public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
    {
        // Cylinder targets do not support automatic child creation.
        // Please use the ScriptableObject CylinderTarget class to create them.    
    }
}

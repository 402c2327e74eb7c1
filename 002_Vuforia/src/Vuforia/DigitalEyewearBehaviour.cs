using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A component that represents a digital eyewear device.<br/>
    /// For more information, read about <a href="https://library.vuforia.com/articles/Training/getting-started-with-vuforia-driver-framework.html">digital eyewear devices</a>.
    /// </summary>
    [AddComponentMenu("Vuforia/Core/DigitalEyewearBehaviour")]
    public class DigitalEyewearBehaviour : DigitalEyewearAbstractBehaviour
    {
        private static DigitalEyewearBehaviour mDigitalEyewearBehaviour = null;
        public static DigitalEyewearBehaviour Instance
        {
            get
            {
                // The lookup result is cached. If no instance exists, null is returned and the
                // scene is searched again on the next access. A destroyed instance also compares
                // equal to null.
                if (mDigitalEyewearBehaviour == null)
                {
                    mDigitalEyewearBehaviour = FindObjectOfType<DigitalEyewearBehaviour>();
                }
                return mDigitalEyewearBehaviour;
            }
        }
    }
}

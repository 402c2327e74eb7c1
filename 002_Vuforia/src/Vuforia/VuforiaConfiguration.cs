/*
 * A concrete Vuforia configuration type that adds nothing to its abstract base.
 */
using UnityEngine;
using Vuforia;

namespace Vuforia {
public class VuforiaConfiguration : VuforiaAbstractConfiguration {
  
  }
}

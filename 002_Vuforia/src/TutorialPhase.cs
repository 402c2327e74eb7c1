using UnityEngine;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// Defines the phases of the tutorial.
/// </summary>
public enum TutorialPhase
{
  /// <summary>
  /// None comes first so the default value of this enum means no tutorial is running.
  /// </summary>
  None,
  Start,
  AddProduct,
  MoveProduct,
  RotateProduct,
  AddSecondProduct,
  MoveSecondProduct,
  RotateSecondProduct,
  SwapProduct,
  EndDelay,
  EndModal,
  Complete
}

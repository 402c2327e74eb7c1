/// <summary>
/// Defines a generic logging level.
/// </summary>
public enum VerboseLevel
{
  /// <summary>
  /// The order runs from most to least verbose, with None last to turn logging off.
  /// </summary>
  Info, 
  Warning,
  Error,
  None
}

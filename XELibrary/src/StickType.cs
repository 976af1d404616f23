#region Using Statements
#endregion

namespace XELibrary
{
  /// <summary>
  /// Picks one axis of one thumbstick.
  /// </summary>
  public enum StickType
  {
    LeftX,
    LeftY,
    RightX,
    RightY
  }
}

#region Using Statements
#endregion

namespace XELibrary
{
  /// <summary>
  /// Picks the left or right analog trigger.
  /// </summary>
  public enum TriggerType
  {
    Left,
    Right
  }
}

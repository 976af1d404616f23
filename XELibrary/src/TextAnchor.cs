#region Using Statements
#endregion

namespace XELibrary
{
  /// <summary>
  /// The point of a text block placed at its given position.
  /// </summary>
  public enum TextAnchor
  {
    TopLeft,
    TopCenter,
    TopRight,
    Right,
    BottomRight,
    BottomCenter,
    BottomLeft,
    Left,
    Center
  }
}

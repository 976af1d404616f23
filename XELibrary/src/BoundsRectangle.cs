#region Using Statements
#endregion

namespace XELibrary
{
  /// <summary>
  /// Play-area edges as plain floats; nothing enforces an ordering between left/right or
  /// top/bottom.
  /// </summary>
  public struct BoundsRectangle
  {
    public float left;
    public float top;
    public float right;
    public float bottom;
  }
}

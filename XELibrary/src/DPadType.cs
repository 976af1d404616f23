/*
 * Picks the horizontal or vertical directional-pad axis for GetAxisMovement.
 */
#region Using Statements
#endregion

namespace XELibrary
{
  public enum DPadType
  {
    Horizontal,
    Vertical
  }
}

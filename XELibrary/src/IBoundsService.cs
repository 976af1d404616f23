/*
 * Contract for play-area edges held as a BoundsRectangle: reset them from a rectangle or frustum,
 * test a location, and wrap objects.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace XELibrary
{
  public interface IBoundsService
  {
    BoundsRectangle Bounds { get; }

    void ResetPlayfieldBounds(BoundsRectangle boundsRectangle);
    void ResetPlayfieldBounds(BoundingFrustum boundingFrustrum);

    void CheckGameObjectIsWithinBoundsAndWrapIfNecessary(GameObject gameObject);

    bool IsLocationWithinBounds(Vector3 location);
  }
}

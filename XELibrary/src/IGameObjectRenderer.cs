/*
 * Contract for drawing a GameObject, with write-only camera projection and view matrices.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace XELibrary
{
  public interface IGameObjectRenderer
  {
    Matrix CameraProjection { set; }
    Matrix CameraView { set; }

    void Render(GameTime gameTime, GameObject gameObject);
  }
}

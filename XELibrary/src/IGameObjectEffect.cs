/*
 * Contract for an effect that is started, updated per frame and stopped, exposing IsActive.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace XELibrary
{
  public interface IGameObjectEffect
  {
    bool IsActive { get; }
    void StartEffect(GameTime gameTime);
    void Update(GameTime gameTime);
    void StopEffect();
  }
}

/*
 * Contract answering, as a bool, whether two game objects collide.
 */
#region Using Statements
#endregion

namespace XELibrary
{
  public interface IGameObjectCollisionService
  {
    bool TestCollisionsBetween(GameObject firstGameObject, GameObject secondGameObject);
  }
}

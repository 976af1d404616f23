namespace XELibrary
{
    /// <summary>
    /// Two game objects collide when their bounding spheres intersect.
    /// </summary>
    public class GameObjectCollisionService : IGameObjectCollisionService
    {
        public bool TestCollisionsBetween(GameObject firstGameObject, GameObject secondGameObject)
        {
            return firstGameObject.BoundingSphere.Intersects(secondGameObject.BoundingSphere);
        }
    }
}

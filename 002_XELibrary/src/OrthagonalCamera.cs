using Microsoft.Xna.Framework;

namespace XELibrary
{
    /// <summary>
    /// A camera that looks straight down -Z at the play plane from its position and never moves
    /// or turns by itself. It keeps the base perspective projection.
    /// </summary>
    public class OrthagonalCamera : Camera
    {
        public OrthagonalCamera(Game game)
            : base(game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            // The target stays directly below the position, whatever yaw, pitch or movement hold.
            cameraTarget = new Vector3(cameraPosition.X, cameraPosition.Y, 0.0f);
            Matrix.CreateLookAt(ref cameraPosition, ref cameraTarget, ref cameraUpVector, out view);
        }
    }
}

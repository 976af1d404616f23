using Microsoft.Xna.Framework;

namespace XELibrary
{
    /// <summary>
    /// A camera that looks straight down -Z at the play plane from its position: nothing turns or
    /// moves it. It keeps the base perspective projection.
    /// </summary>
    public class OrthagonalCamera : Camera
    {
        public OrthagonalCamera(Game game)
            : base(game)
        {
        }
    }
}

#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

using XELibrary;
#endregion


namespace RockBlaster
{
    public class Asteroid : GameObject
    {
        public AsteroidSize AsteroidSize { get; set; }

        /// <summary>
        /// The AsteroidMinor movement system uses HitPoints to track the natural exponential decay of
        /// its movement.
        /// </summary>
        public int HitPoints { get; set; }

        public Asteroid(Model model, Texture2D texture, float radius)
            : base(model, texture, radius)
        {
        }
    }
}

using Microsoft.Xna.Framework.Graphics;

using XELibrary;

namespace RockBlaster
{
    /// <summary>
    /// Base for every bullet type: a game object with a limited lifetime and the damage it deals.
    /// </summary>
    public abstract class AbstractBullet : GameObject
    {
        public AbstractBullet(Model model, Texture2D texture, float radius)
            : base(model, texture, radius)
        {
        }

        /// <summary>
        /// Seconds the bullet has left; BulletManager retires it once this goes below zero.
        /// </summary>
        public float TimeRemaining { get; set; }

        /// <summary>
        /// Damage per hit, taken from the target's hit points.
        /// </summary>
        public abstract int DamagePoints { get; }
    }
}

using Microsoft.Xna.Framework.Graphics;

namespace RockBlaster
{
    public class RapidFireBullet : AbstractBullet
    {
        public RapidFireBullet(Model model, Texture2D texture, float radius)
            : base(model, texture, radius)
        {
        }

        /// <summary>
        /// Rapid fire trades damage for rate: each hit takes a single point.
        /// </summary>
        public override int DamagePoints
        {
            get { return 1; }
        }
    }
}

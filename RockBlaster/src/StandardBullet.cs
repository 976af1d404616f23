/*
 * A bullet built from the base model, texture and radius whose DamagePoints is fixed at 2.
 */
using Microsoft.Xna.Framework.Graphics;

namespace RockBlaster
{
    public class StandardBullet : AbstractBullet
    {
        public StandardBullet(Model model, Texture2D texture, float radius)
            : base(model, texture, radius)
        {
        }

        public override int DamagePoints
        {
            get { return 2; }
        }
    }
}

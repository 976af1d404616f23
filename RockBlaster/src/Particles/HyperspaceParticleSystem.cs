/*
 * Sets up a particle effect in which every particle has zero velocity, lives exactly three seconds
 * and grows from 200 to between 2000 and 3500 in size, in a grey tint. The InitializeSettings
 * override fills the ParticleSettings that the ParticleSystem base works from.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using XELibrary;

namespace RockBlaster.Particles
{
    class HyperspaceParticleSystem : ParticleSystem
    {
        public HyperspaceParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Textures\\HyperspaceParticle";

            // Upper limit on how many particles of this effect can exist at once.
            settings.MaxParticles = 600;

            settings.EmitterVelocitySensitivity = 0.0f;
            settings.Duration = TimeSpan.FromSeconds(3.0f);
            settings.DurationRandomness = 0.0f;
            settings.MinHorizontalVelocity = 0.0f;
            settings.MaxHorizontalVelocity = 0.0f;

            settings.MinVerticalVelocity = 0.0f;
            settings.MaxVerticalVelocity = 0.0f;
            settings.EndVelocity = 0f;

            // Alpha ranges from 0 to 96. With One and InverseSourceAlpha blending the result is
            // source plus destination times (1 - source alpha), so a particle with alpha 0 adds
            // its grey without dimming what lies behind it.
            settings.MinColor = new Color(64, 64, 64, 0);
            settings.MaxColor = new Color(192, 192, 192, 96);

            settings.MinRotateSpeed = 30f;
            settings.MaxRotateSpeed = -30f;


            settings.MinStartSize = 200f;
            settings.MaxStartSize = 200f;

            settings.MinEndSize = 2000f;
            settings.MaxEndSize = 3500f;

            settings.SourceBlend = Blend.One;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
        }
    }
}

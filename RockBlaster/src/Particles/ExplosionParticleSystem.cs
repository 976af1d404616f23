/*
 * Configures the explosion effect: a burst of large, fast grey particles flung out in all
 * directions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RockBlaster.Particles
{
    class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(Game game, ContentManager content) : base(game, content) { }

        #region ParticleSystem Overrides
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = @"Textures\ExplosionParticle";

            // Zero, so the burst carries none of the velocity of whatever exploded.
            settings.EmitterVelocitySensitivity = 0.0f;

            // At most 75 live particles at once.
            settings.MaxParticles = 75;

            settings.Duration = TimeSpan.FromSeconds(2);
            settings.DurationRandomness = 2;

            // Speeds up to 400 on each axis scatter the particles widely, and EndVelocity of zero
            // slows them to rest by the end of their life.
            settings.MinHorizontalVelocity = -400;
            settings.MaxHorizontalVelocity = 400;

            settings.MinVerticalVelocity = -400;
            settings.MaxVerticalVelocity = 400;

            settings.EndVelocity = 0.00f;

            settings.MinColor = new Color(169, 169, 169, 64);
            settings.MaxColor = Color.LightGray;

            settings.MinRotateSpeed = 0;
            settings.MaxRotateSpeed = 0;

            settings.MinStartSize = 90;
            settings.MaxStartSize = 200;

            settings.MinEndSize = 30;
            // End sizes up to 1500 let some particles grow far beyond their start size.
            settings.MaxEndSize = 1500;

            settings.SourceBlend = Blend.One;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
        }
        #endregion
    }
}

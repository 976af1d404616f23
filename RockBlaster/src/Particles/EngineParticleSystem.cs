/*
 * Configures the particle system for the ship's engine trail: many short-lived, slow particles
 * that take on part of the emitter's motion.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace RockBlaster.Particles
{
    class EngineParticleSystem : ParticleSystem
    {
        public EngineParticleSystem(Game game, ContentManager content) : base(game, content) { }

        #region ParticleSystem Overrides
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = @"Textures\EngineParticle";

            // Caps the live particles; a constantly firing engine needs many at once.
            settings.MaxParticles = 1800;

            // Scales how much of the emitter's velocity each particle takes on, so the trail
            // drifts with the ship.
            settings.EmitterVelocitySensitivity = 0.3f;

            settings.Duration = TimeSpan.FromMilliseconds(750);
            settings.DurationRandomness = 2;

            settings.MinHorizontalVelocity = -0.5f;
            settings.MaxHorizontalVelocity = 0.5f;

            settings.MinVerticalVelocity = -0.5f;
            settings.MaxVerticalVelocity = 0.5f;

            settings.EndVelocity = 0.0f;

            // With One / InverseSourceAlpha blending, a particle with alpha 0 adds its color onto
            // the background instead of covering it.
            settings.MinColor = new Color(64, 64, 64, 0);
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = 0;
            settings.MaxRotateSpeed = 0;

            settings.MinStartSize = 50;
            settings.MaxStartSize = 150;

            settings.MinEndSize = 5;
            settings.MaxEndSize = 300;

            settings.SourceBlend = Blend.One;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
        }
        #endregion
    }
}

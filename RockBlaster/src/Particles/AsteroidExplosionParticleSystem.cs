/*
 * Supplies explosion settings for the shared particle system: the constructor only forwards the
 * game and content manager to the base class, and the InitializeSettings override fills in
 * texture, particle limit, lifetime, velocity, colour, rotation, size and blend values.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RockBlaster.Particles
{
    /// <summary>
    /// Custom particle system for creating an asteroid explosion.
    /// </summary>
    class AsteroidExplosionParticleSystem : ParticleSystem
    {
        public AsteroidExplosionParticleSystem(Game game, ContentManager content)
            : base(game, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = @"Textures\AsteroidExplosionParticle";

            settings.EmitterVelocitySensitivity = 0.3f;

            settings.MaxParticles = 3000;
            settings.Duration = TimeSpan.FromSeconds(2.0f);
            settings.DurationRandomness = 3;

            // Horizontal and vertical ranges are both ±500, so these ranges favour no direction.
            settings.MinHorizontalVelocity = -500.0f;
            settings.MaxHorizontalVelocity = 500.0f;

            settings.MinVerticalVelocity = -500.0f;
            settings.MaxVerticalVelocity = 500.0f;

            settings.EndVelocity = 0.0f;

            settings.MinColor = new Color(165, 42, 42, 128);
            settings.MaxColor = new Color(210, 105, 30, 255);

            settings.MinRotateSpeed = -10;
            settings.MaxRotateSpeed = 10;

            settings.MinStartSize = 50;
            settings.MaxStartSize = 350;

            // End sizes of 200–2500 all exceed start sizes of 50–350.
            settings.MinEndSize = 200;
            settings.MaxEndSize = 2500;

            // One with InverseSourceAlpha is the premultiplied-alpha blend pairing.
            settings.SourceBlend = Blend.One;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
        }

    }
}

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RockBlaster.Particles
{
    /// <summary>
    /// Settings a particle system fills in InitializeSettings to control how its particles look
    /// and move.
    /// </summary>
    public class ParticleSettings
    {
        /// <summary>
        /// Content name of the particle texture.
        /// </summary>
        public string TextureName = null;

        /// <summary>
        /// Most particles alive at once; further particles are dropped until old ones retire.
        /// </summary>
        public int MaxParticles = 100;

        /// <summary>
        /// Lifetime of a particle.
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Shortens some lifetimes: a particle ages up to (1 + DurationRandomness) times faster.
        /// </summary>
        public float DurationRandomness = 0;

        /// <summary>
        /// Share of the emitter's velocity that each particle inherits.
        /// </summary>
        public float EmitterVelocitySensitivity = 1;

        /// <summary>
        /// Range of the random velocity added along X.
        /// </summary>
        public float MinHorizontalVelocity = 0;
        public float MaxHorizontalVelocity = 0;

        /// <summary>
        /// Range of the random velocity added along Y.
        /// </summary>
        public float MinVerticalVelocity = 0;
        public float MaxVerticalVelocity = 0;

        /// <summary>
        /// Velocity at the end of a particle's life as a multiple of its start velocity.
        /// </summary>
        public float EndVelocity = 1;

        /// <summary>
        /// Each particle takes a random colour between these two; its alpha then fades in and out
        /// over its life.
        /// </summary>
        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        /// <summary>
        /// Range of the spin in radians per second.
        /// </summary>
        public float MinRotateSpeed = 0;
        public float MaxRotateSpeed = 0;

        /// <summary>
        /// Ranges of the size in world units at the start and end of a particle's life.
        /// </summary>
        public float MinStartSize = 100;
        public float MaxStartSize = 100;

        public float MinEndSize = 100;
        public float MaxEndSize = 100;

        /// <summary>
        /// Blend factors used to draw the particles.
        /// </summary>
        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }
}

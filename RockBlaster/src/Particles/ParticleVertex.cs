using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RockBlaster.Particles
{
    /// <summary>
    /// Custom vertex structure for drawing point sprite particles.
    /// </summary>
    struct ParticleVertex
    {
        /// <summary>
        /// Size of this vertex structure in bytes.
        /// </summary>
        public const int SizeInBytes = 32;

        // Stores the starting position of the particle.
        public Vector3 Position;

        // Stores the starting velocity of the particle.
        public Vector3 Velocity;

        // Four random values, used to make each particle look slightly different.
        public Color Random;

        // The time (in seconds) at which this particle was created.
        public float Time;

        /// <summary>
        /// Describes the layout of this vertex structure.
        /// </summary>
        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, VertexElementFormat.Vector3,
                                    VertexElementUsage.Position, 0),

            new VertexElement(12, VertexElementFormat.Vector3,
                                     VertexElementUsage.Normal, 0),

            new VertexElement(24, VertexElementFormat.Color,
                                     VertexElementUsage.Color, 0),

            new VertexElement(28, VertexElementFormat.Single,
                                     VertexElementUsage.TextureCoordinate, 0),
        };
    }
}

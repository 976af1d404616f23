/*
 * Seeds a particle system with a burst of particles that all share one start position and one
 * random velocity, then advances that system each frame only while started. StartProjectile must
 * be called before Update does anything, and StopProjectile only halts those updates.
 */
using System;
using Microsoft.Xna.Framework;

namespace RockBlaster.Particles
{
    /// <summary>
    /// ref http://create.msdn.com/en-US/education/catalog/article/particlesystems
    /// </summary>
    public class Projectile
    {
        private const int DEFAULT_NUMBER_OF_PARTICLES = 75;
        private const float VELOCITY_RANGE = 3000.0f;

        private bool started;

        private ParticleSystem particleSystem;

        private Vector3 position;
        private Vector3 velocity;

        private int numberOfParticlesInSystem;

        public Projectile(ParticleSystem particleSystem)
            : this (particleSystem, DEFAULT_NUMBER_OF_PARTICLES)            
        {
        }        

        public Projectile(ParticleSystem particleSystem, int numberOfParticles)
        {
            numberOfParticlesInSystem = numberOfParticles;
            this.particleSystem = particleSystem;
            this.started = false;
        }

        public void StartProjectile(Vector3 startPosition)
        {
            position = startPosition;
            // X and Y are each uniform in [-1500, 1500); Z is never assigned, so it stays zero.
            velocity.X = (float)(random.NextDouble() - 0.5) * VELOCITY_RANGE;
            velocity.Y = (float)(random.NextDouble() - 0.5) * VELOCITY_RANGE;

            CreateParticles();

            this.started = true; 
        }

        /// <summary>
        /// One generator is shared by all instances, so projectiles started one after another draw
        /// successive values and get different velocities.
        /// </summary>
        private static Random random = new Random();

        public void StopProjectile()
        {
            this.started = false;
        }

        public bool Started
        {
            get { return started; }
        }

        public bool Update(GameTime gameTime)
        {
            // Returns false without touching the particle system when not started.
            if (!started)
                return false;

            particleSystem.Update(gameTime);

            return true;
        }

        private void CreateParticles()
        {
            for (int i = 0; i < numberOfParticlesInSystem; i++)
            {
                particleSystem.AddParticle(position, velocity);
            }           
        }
    }
}

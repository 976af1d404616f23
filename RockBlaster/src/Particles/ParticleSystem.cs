using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RockBlaster.Particles
{
    /// <summary>
    /// Keeps a ring of particles that age, move and fade by the system's settings, and draws
    /// them as camera-facing sprites at their projected positions.
    /// </summary>
    public class ParticleSystem : DrawableGameComponent
    {
        #region Fields

        private ParticleSettings settings = new ParticleSettings();
        private ContentManager content;
        private Texture2D texture;
        private SpriteBatch spriteBatch;
        private BlendState blendState;

        /// <summary>
        /// Active particles run from firstActiveParticle for activeParticleCount entries,
        /// wrapping at the end; the oldest comes first.
        /// </summary>
        private ParticleVertex[] particles;
        private int firstActiveParticle;
        private int activeParticleCount;

        /// <summary>
        /// Seconds this system has been updated for; particles are stamped with it when added.
        /// </summary>
        private float currentTime;

        private Matrix view;
        private Matrix projection;

        private static Random random = new Random();

        #endregion

        #region Initialization

        public ParticleSystem(Game game, ContentManager content)
            : base(game)
        {
            this.content = content;
        }

        /// <summary>
        /// Derived systems fill in the settings here.
        /// </summary>
        protected virtual void InitializeSettings(ParticleSettings settings)
        {
        }

        public override void Initialize()
        {
            InitializeSettings(settings);

            particles = new ParticleVertex[settings.MaxParticles];

            // Loads the content once the settings name the texture.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            texture = content.Load<Texture2D>(settings.TextureName);
            spriteBatch = new SpriteBatch(GraphicsDevice);

            blendState = new BlendState();
            blendState.ColorSourceBlend = settings.SourceBlend;
            blendState.AlphaSourceBlend = settings.SourceBlend;
            blendState.ColorDestinationBlend = settings.DestinationBlend;
            blendState.AlphaDestinationBlend = settings.DestinationBlend;
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Ages the particles and retires those that have reached the end of their lives.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            currentTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

            float duration = (float)settings.Duration.TotalSeconds;

            while (activeParticleCount > 0 &&
                   currentTime - particles[firstActiveParticle].Time >= duration)
            {
                firstActiveParticle = (firstActiveParticle + 1) % particles.Length;
                activeParticleCount--;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (activeParticleCount == 0)
            {
                return;
            }

            Viewport viewport = GraphicsDevice.Viewport;
            float duration = (float)settings.Duration.TotalSeconds;
            Vector2 origin = new Vector2(texture.Width / 2.0f, texture.Height / 2.0f);

            spriteBatch.Begin(SpriteSortMode.Deferred, blendState);

            for (int i = 0; i < activeParticleCount; i++)
            {
                ParticleVertex particle = particles[(firstActiveParticle + i) % particles.Length];

                // The random bytes pick where each particle falls in the settings' ranges.
                float randomDuration = particle.Random.R / 255.0f;
                float randomSize = particle.Random.G / 255.0f;
                float randomColor = particle.Random.B / 255.0f;
                float randomRotation = particle.Random.A / 255.0f;

                // Duration randomness makes a particle age faster, so it reaches the end sooner.
                float age = (currentTime - particle.Time) * (1 + randomDuration * settings.DurationRandomness);
                float normalizedAge = MathHelper.Clamp(age / duration, 0, 1);

                // The speed eases linearly from the start velocity to EndVelocity times it; the
                // distance travelled is the integral of that speed.
                Vector3 position = particle.Position;
                float startVelocity = particle.Velocity.Length();

                if (startVelocity > 0)
                {
                    float endVelocity = startVelocity * settings.EndVelocity;
                    float velocityIntegral = startVelocity * normalizedAge +
                        (endVelocity - startVelocity) * normalizedAge * normalizedAge / 2;

                    position += Vector3.Normalize(particle.Velocity) * velocityIntegral * duration;
                }

                Vector3 viewPosition = Vector3.Transform(position, view);
                float clipW = Vector4.Transform(new Vector4(viewPosition, 1), projection).W;
                Vector3 screenPosition = viewport.Project(position, projection, view, Matrix.Identity);

                if (clipW <= 0 || screenPosition.Z < 0 || screenPosition.Z > 1)
                {
                    continue;
                }

                float size = MathHelper.Lerp(
                    MathHelper.Lerp(settings.MinStartSize, settings.MaxStartSize, randomSize),
                    MathHelper.Lerp(settings.MinEndSize, settings.MaxEndSize, randomSize),
                    normalizedAge);
                float sizeInPixels = size * projection.M22 * viewport.Height / (2 * clipW);

                // Fades in quickly and out slowly, peaking at a third of the particle's life.
                float fade = normalizedAge * (1 - normalizedAge) * (1 - normalizedAge) * 6.7f;
                Color color = Color.Lerp(settings.MinColor, settings.MaxColor, randomColor) * fade;

                float rotation = MathHelper.Lerp(settings.MinRotateSpeed, settings.MaxRotateSpeed, randomRotation) * age;

                spriteBatch.Draw(texture,
                    new Vector2(screenPosition.X - viewport.X, screenPosition.Y - viewport.Y),
                    null, color, rotation, origin, sizeInPixels / texture.Width, SpriteEffects.None, 0);
            }

            spriteBatch.End();
        }

        #endregion

        #region Public Methods

        public void SetCamera(Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
        }

        /// <summary>
        /// Adds a particle at the position, inheriting part of the emitter's velocity plus a
        /// random spread. When the system is full the particle is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (activeParticleCount == particles.Length)
            {
                return;
            }

            velocity *= settings.EmitterVelocitySensitivity;
            velocity.X += MathHelper.Lerp(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity, (float)random.NextDouble());
            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity, settings.MaxVerticalVelocity, (float)random.NextDouble());

            int index = (firstActiveParticle + activeParticleCount) % particles.Length;

            particles[index].Position = position;
            particles[index].Velocity = velocity;
            particles[index].Random = new Color((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));
            particles[index].Time = currentTime;

            activeParticleCount++;
        }

        #endregion
    }
}

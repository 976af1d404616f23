#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

using XELibrary;
#endregion


namespace RockBlaster
{
    /// <summary>
    /// Bullet manager handles updating and drawing all the bullets in the game using an object pool.
    /// </summary>
    public class BulletManager
    {
        /// <summary>
        /// Bullets to expire are collected separately because activeBullets cannot change while it
        /// is enumerated.
        /// </summary>
        private List<AbstractBullet> activeBullets = new List<AbstractBullet>();
        private List<AbstractBullet> bulletsToRemove = new List<AbstractBullet>();

        private IObjectPool<StandardBullet> standardBulletsPool;
        private IObjectPool<RapidFireBullet> rapidFireBulletsPool;

        private IAudioManager audioManager;
        private IBoundsService boundsService;
        private IGameObjectRenderer gameObjectRenderer;

        private BulletType activeBulletType;

        /// <summary>
        /// Constructor.
        /// </summary>
        ///
        /// <remarks>
        /// Pools need to be created by the screen or something else before the 
        /// BulletManager is constructed and then passed in as references because the
        /// BulletPool type is specific to the bullet, and must be concrete (i.e. not a base
        /// type such as AbstractBullet) because of various ContentReader issues.
        /// </remarks>
        ///
        public BulletManager(
            IObjectPool<StandardBullet> theStandardBulletsPool,
            IObjectPool<RapidFireBullet> theRapidFireBulletPool,
            IAudioManager theAudioManager, 
            IBoundsService theBoundsService, 
            IGameObjectRenderer theGameObjectRenderer)
        {
            this.audioManager = theAudioManager;
            this.boundsService = theBoundsService;
            this.gameObjectRenderer = theGameObjectRenderer;

            this.standardBulletsPool = theStandardBulletsPool;
            this.rapidFireBulletsPool = theRapidFireBulletPool;

            this.activeBulletType = BulletType.STANDARD;
        }

        /// <summary>
        /// Returns the array of bullets that are currently active for iteration by other game objects such as asteroids and the ship.
        /// </summary>
        public AbstractBullet[] Bullets { get { return this.activeBullets.ToArray(); } }

        /// <summary>
        ///  Fires a bullet by taking one out of the pool and setting its angle and velocity.
        /// </summary>
        /// <param name="startLocation">Start location for the bullet</param>
        /// <param name="baseVelocity">Base velocity to be applied before calculating bullet's own velocity</param>
        /// <param name="yaw">Yaw at which to launch the bullet (accounting for ship orientation)</param>
        /// <param name="pitch">Pitch at which to launch the bullet (accounting for ship orientation)</param>
        /// <param name="roll">Roll at which to launch the bullet (accounting for ship orientation)</param>
        ///
        /// <remarks>
        /// If this.activeBullets.Count >= GameConstants.MAX_ALLOWED_BULLETS the method returns 
        /// without firing the bullet.
        /// </remarks>
        /// 
        public void FireBullet(Vector3 startLocation, Vector3 baseVelocity, float yaw, float pitch, float roll)
        {
            // At the cap the shot is silently dropped and no sound plays.
            if (this.activeBullets.Count < GameConstants.MAX_ALLOWED_BULLETS)
            {
                AbstractBullet bullet;

                //Get the bullet velocity
                Vector3 bulletVelocity;

                //This switch must be controlled with an enum value as it occurs 
                //within the realtime update clause of the game executable, and thus
                //should avoid using Reflection (to compare the runtime types of the bullet objects) and if
                //possible avoid expensive methods likes String.Compare
                switch (this.activeBulletType)
                {
                    case BulletType.STANDARD:
                        bullet = this.standardBulletsPool.TakeObjectFromPool();

                        bulletVelocity = MathUtilities.CalculateThrustVector(yaw, GameConstants.STANDARD_BULLET_VELOCITY);

                        break;

                    case BulletType.RAPID_FIRE:
                        bullet = this.rapidFireBulletsPool.TakeObjectFromPool();

                        bulletVelocity = MathUtilities.CalculateThrustVector(yaw, GameConstants.RAPID_FIRE_BULLET_VELOCITY);

                        break;

                    default:
                        throw new InvalidOperationException("Invalid value for activeBulletType");
                }



                //Private bullet fields
                bullet.ResetMovement();
                bullet.Location = startLocation;
                bullet.Yaw = yaw;
                bullet.Pitch = pitch;
                bullet.Roll = roll;
                bullet.TimeRemaining = GameConstants.BULLET_LIFE_TIME;

                // Bullet speed is the ship's velocity plus the muzzle velocity along the yaw.
                bullet.Velocity = baseVelocity;
                bullet.Velocity += bulletVelocity;

                this.activeBullets.Add(bullet);

                this.audioManager.PlaySound("playerbullet");
            }
        }

        /// <summary>
        ///  Removes all bullets from play. Used when the ship is destroyed
        /// </summary>
        public void KillAllBullets()
        {
            // Copy first, because DeactivateBulletAndReturnToPool removes from activeBullets.
            foreach (AbstractBullet bullet in this.activeBullets)
            {
                this.bulletsToRemove.Add(bullet);
            }

            foreach (AbstractBullet bullet in this.bulletsToRemove)
            {
                this.DeactivateBulletAndReturnToPool(bullet);
            }

            this.bulletsToRemove.Clear();
        }

        private void DeactivateBulletAndReturnToPool(AbstractBullet bullet)
        {
            this.activeBullets.Remove(bullet);

            // Exact type match; a bullet of any other type leaves the active list but goes back to
            // no pool.
            Type bulletType = bullet.GetType();

            if (bulletType.Equals(typeof(StandardBullet)))
            {
                this.standardBulletsPool.PutObjectInPool((StandardBullet)bullet);
            }
            else if (bulletType.Equals(typeof(RapidFireBullet)))
            {
                this.rapidFireBulletsPool.PutObjectInPool((RapidFireBullet)bullet);
            }
        }

        public void RemoveBullet(AbstractBullet bullet)
        {
            // Rejects bullets not in play, so one bullet cannot be returned to a pool twice
            // through this path.
            if (!this.activeBullets.Contains(bullet))
            {
                throw new ArgumentException("Bullet is not contained within activeBullets collection");
            }

            this.DeactivateBulletAndReturnToPool(bullet);
        }

        /// <summary>
        /// Update all bullets, updating their screen locations.
        /// </summary>
        /// <param name="gameTime">Snapshot of game timing values</param>
        public void Update(GameTime gameTime)
        {
            foreach (AbstractBullet bullet in this.activeBullets)
            {
                // A bullet is removed on the first frame after its time goes below zero, so it
                // lives one extra frame.
                if (bullet.TimeRemaining < 0.0f )
                {
                    this.bulletsToRemove.Add(bullet);
                    continue;
                }
                
                //Update its position
                bullet.Location += bullet.Velocity;

                //Check the boundaries
                this.boundsService.CheckGameObjectIsWithinBoundsAndWrapIfNecessary(bullet);

                bullet.TimeRemaining -= (float) gameTime.ElapsedGameTime.TotalSeconds;
            }

            foreach (AbstractBullet bullet in this.bulletsToRemove)
            {
                this.DeactivateBulletAndReturnToPool(bullet);
            }

            this.bulletsToRemove.Clear();
        }

        /// <summary>
        /// Draw the bullets.
        /// </summary>
        /// <param name="gameTime">Snapshot of game timing values</param>
        public void Draw(GameTime gameTime)
        {
            for (int i = 0, length = this.activeBullets.Count; i < length; i++)
            {
                this.gameObjectRenderer.Render(gameTime, this.activeBullets[i]);
            }
        } 
    }
}

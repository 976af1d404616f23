using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using XELibrary;
using RockBlaster.Particles;

namespace RockBlaster
{
    /// <summary>
    /// Manages the state and flow of asteroids throughout the game
    /// </summary>
    public class AsteroidManager
    {
        #region declarations

        // an object pool of asteroids. Once we get the largest among the bunch right, others are scaled down.
        private ObjectPool<Asteroid> asteroidPool;
        /// <summary>
        /// These are the asteroids currently in play. Removal paths put an asteroid back into the
        /// pool at the same time as they take it out of this list.
        /// </summary>
        private List<Asteroid> asteroids;

        private IAudioManager audioManager;
        private IRandomNumberService randomNumberService;
        private IGameObjectRenderer gameObjectRenderer;
        private IBoundsService boundsService;

        /// <summary>
        /// A single shared explosion effect is reused for every asteroid. Each trigger starts it
        /// again at the new location.
        /// </summary>
        private Projectile asteroidExplosionProjectile;
        #endregion

        #region initialisers
        public AsteroidManager(Model asteroidModel, Texture2D asteroidTexture, 
            IGameObjectRenderer gameObjectRenderer, IRandomNumberService randomNumberService, 
            IBoundsService boundsService, IAudioManager audioManager, 
            Projectile asteroidExplosionProjectile, int numberOfAsteroidsToPool)
        {
            // initialise the pool of asteroids to the requested size
            asteroidPool = new ObjectPool<Asteroid>(numberOfAsteroidsToPool);

            // create the object 
            asteroids = new List<Asteroid>();

            // store references passed in to class
            this.randomNumberService = randomNumberService;
            this.gameObjectRenderer = gameObjectRenderer;
            this.boundsService = boundsService;            
            this.audioManager = audioManager;
            this.asteroidExplosionProjectile = asteroidExplosionProjectile;

            // The pool is filled immediately, so every asteroid object is allocated up front and
            // gameplay only reuses them.
            CreateAsteroidPool(asteroidModel, asteroidTexture);

            
        }
        #endregion

        #region public functions
        /// <summary>
        /// Spawns a new wave of a specified size
        /// </summary>
        /// <param name="startingNumberOfAsteroids">Number of asteroids to spawn in wave</param>
        public void StartNewWave(int startingNumberOfAsteroids)
        {
            for (int i = 0; i < startingNumberOfAsteroids; i++)
            {
                // pick a random size
                AsteroidSize newAsteroidSize =
                    (AsteroidSize)(randomNumberService.GetNextRandomNumber(3));

                AddAsteroidToPlayfield(GetAndInitialiseAsteroidFromPool(newAsteroidSize));
            }
        }

        /// <summary>
        /// Spawns a new wave of a specified size
        /// </summary>
        /// <param name="startingNumberOfAsteroids">Number of asteroids to spawn in wave</param>
        public void StartNewWave(int startingNumberOfAsteroids, AsteroidSize size)
        {
            for (int i = 0; i < startingNumberOfAsteroids; i++)
            {
                // Each added asteroid takes one object from the pool.
                AddAsteroidToPlayfield(GetAndInitialiseAsteroidFromPool(size));
            }            
        }


        /// <summary>
        /// States the number of asteroids remaining in the playfield this wave
        /// </summary>
        public int AsteroidsRemaining
        {
            get
            {
                return asteroids.Count;
            }
        }


        /// <summary>
        /// An array of asteroids in the play field this wave
        /// </summary>
        public Asteroid[] Asteroids
        {
            get
            {
                // This returns a copy, so callers can remove asteroids while iterating the result
                // without invalidating the list.
                return asteroids.ToArray();
            }
        }


        /// <summary>
        /// Nukes all active asteroids 
        /// </summary>
        public void RemoveAllActiveAsteroids()
        {
            // The loop runs over a snapshot because removing from the live list inside its own
            // foreach would throw.
            Asteroid[] asteroidsArray = Asteroids;
            foreach (Asteroid asteroid in asteroidsArray)
            {
                asteroids.Remove(asteroid);
                // Returning the objects to the pool makes them available for the next wave.
                asteroidPool.PutObjectInPool(asteroid);
            }
        }






        /// <summary>
        /// Removes an existing asteroid from the playfield and replaces it with smaller asteroids
        /// (provided the size of the existing asteroid was large or medium in size)
        /// </summary>
        /// <param name="asteroid">The asteroid to remove</param>
        public void RemoveAsteroidAndReplaceWithSmallerAsteroids(Asteroid asteroid)
        {

            // create replacement asteroids if we are removing a large or medium asteroid
            if (asteroid.AsteroidSize != AsteroidSize.SMALL)
            {
                // the new size of the asteroids we are going to create
                AsteroidSize childAsteroidSize =
                    (asteroid.AsteroidSize == AsteroidSize.LARGE ? AsteroidSize.MEDIUM : AsteroidSize.SMALL);

                // spawn 2 new asteroids
                AddAsteroidToPlayfield(CreateChildAsteroid(asteroid, childAsteroidSize));
                // A large asteroid splits into two mediums, and a medium into two smalls. Each
                // child takes one more object from the pool; a child the empty pool cannot give
                // is left out.
                AddAsteroidToPlayfield(CreateChildAsteroid(asteroid, childAsteroidSize));
            }




            // kick off the explosion particle effect at the asteroid location
            TriggerExplosionProjectileForAsteroid(asteroid.Location);
            
            // item has been removed from the playfield, free it to the pool
            RemoveAsteroidFromPlayfield(asteroid);
        }





        /// <summary>
        /// Kicks off the explosion particle effect for an asteroid
        /// </summary>
        /// <param name="asteroidLocation">Where on the playing field to kick it off</param>
        public void TriggerExplosionProjectileForAsteroid(Vector3 asteroidLocation)
        {
            // This only starts the effect. AsteroidManager.Update advances it every frame.
            asteroidExplosionProjectile.StartProjectile(asteroidLocation);
        }

        #endregion

        #region private functions
        /// <summary>
        /// Creates a pool of asteroids to reuse.
        /// </summary>
        /// <param name="asteroidModel">Regular 3D asteroid</param>
        /// <param name="asteroidTexture">Regular asteroid texture</param>
        private void CreateAsteroidPool(Model asteroidModel, Texture2D asteroidTexture)
        {
            // create asteroids - Model recycling makes sure we dont spend time loading multiple times
            Asteroid newAsteroid;
            for (int i = 0; i < asteroidPool.MaximumPoolSize; i++)
            {
                // Every pooled asteroid is built with the large collision radius. The
                // size-specific radius and scale are set each time one is taken from the pool.
                newAsteroid = new Asteroid(asteroidModel, asteroidTexture, GameConstants.LARGE_ASTEROID_COLL_RADIUS);

                // The loop runs up to MaximumPoolSize, so the pool starts full and
                // ObjectsRemaining equals the size requested in the constructor.
                asteroidPool.PutObjectInPool(newAsteroid);
            }
        }






        /// <summary>
        /// Adds an asteroid taken from the pool to the list of asteroids active this wave; null,
        /// from an empty pool, is not added.
        /// </summary>
        /// <param name="asteroid">The asteroid to add, or null</param>
        private void AddAsteroidToPlayfield(Asteroid asteroid)
        {
            if (asteroid != null)
                asteroids.Add(asteroid);
        }

        /// <summary>
        /// Performs clean-up tasks when an asteroid is removed from the playing field.
        /// Puts the object back into the free pool to be reused later, removes object from the
        /// list of asteroids that are active this wave, etc
        /// </summary>
        /// <param name="asteroid">The asteroid that is being removed</param>
        private void RemoveAsteroidFromPlayfield(Asteroid asteroid)
        {
            // This takes the asteroid out of the active list before returning it to the pool, so
            // the same object is never both in play and free.
            asteroids.Remove(asteroid);
            asteroidPool.PutObjectInPool(asteroid);
            // The explosion sound plays on every removal through this path.
            // RemoveAllActiveAsteroids bypasses it and clears silently.
            audioManager.PlaySound("asteroidexplosion");
        }









        /// <summary>
        /// Spawn a child asteroid
        /// </summary>
        /// <param name="asteroid">The parent asteroid</param>
        /// <param name="childAsteroidSize">Size of child asteroid</param>
        /// <returns>A new child asteroid, or null when the pool is empty</returns>
        private Asteroid CreateChildAsteroid(Asteroid asteroid, AsteroidSize childAsteroidSize)
        {
            // fetch a new child asteroid
            Asteroid childAsteroid = GetAndInitialiseAsteroidFromPool(childAsteroidSize);
            if (childAsteroid == null)
                return null;

            // set the locations
            childAsteroid.Location = asteroid.Location;
            // PreviousLocation is set to the new location as well, so a reused object starts with
            // no leftover movement from its last life. Both children begin at the parent's
            // position.
            childAsteroid.PreviousLocation = asteroid.Location;

            return childAsteroid;
        }






        /// <summary>
        /// Gets an asteroid from the pool of free asteroids and initialises it with
        /// initial attributes
        /// </summary>
        /// <param name="asteroidSize">Size of asteroid</param>
        /// <returns></returns>
        private Asteroid GetAndInitialiseAsteroidFromPool(AsteroidSize asteroidSize)
        {
            // get bounds - used to calculate the next starting location
            BoundsRectangle bounds = boundsService.Bounds;

            //check if there any free asteroids
            if (asteroidPool.ObjectsRemaining == 0)
                return null;


            // spawn an asteroid heading off at a random direction
            float newAsteroidDirection = randomNumberService.GetNextRandomNumber(360.0f);


            // take an asteroid out of the pool
            Asteroid newAsteroid = asteroidPool.TakeObjectFromPool();
            // The size is set before the switch, so the object already carries the correct size
            // tag when its attributes are filled in.
            newAsteroid.AsteroidSize = asteroidSize;

            // set location of next asteroid
            newAsteroid.Location = GetNextStartingLocation(ref bounds);

            // get the size case set right
            switch (asteroidSize)
            {
                // Each size sets scale, speed, collision radius, spin and hit points together.
                // Changing one size's tuning means editing its whole case.
                case AsteroidSize.LARGE:
                    newAsteroid.Scale = GameConstants.LARGE_ASTEROID_SCALE;
                    // calculate the direction and velocity based on angle
                    newAsteroid.Velocity =
                        MathUtilities.CalculateThrustVector(newAsteroidDirection, GameConstants.LARGE_ASTEROID_VELOCITY);

                    newAsteroid.Radius = GameConstants.LARGE_ASTEROID_COLL_RADIUS;
                    // Each spin rate is drawn with an offset of minus half the rotation range, to
                    // centre the spin on zero so asteroids can turn either way.
                    newAsteroid.DeltaPitch =
                        randomNumberService.GetNextRandomNumber(GameConstants.LARGE_ASTEROID_ROTATION_RANGE,
                        -(GameConstants.LARGE_ASTEROID_ROTATION_RANGE / 2.0f));
                    newAsteroid.DeltaYaw =
                        randomNumberService.GetNextRandomNumber(GameConstants.LARGE_ASTEROID_ROTATION_RANGE,
                        -(GameConstants.LARGE_ASTEROID_ROTATION_RANGE / 2.0f));
                    newAsteroid.DeltaRoll =
                        randomNumberService.GetNextRandomNumber(GameConstants.LARGE_ASTEROID_ROTATION_RANGE,
                        -(GameConstants.LARGE_ASTEROID_ROTATION_RANGE / 2.0f));
                    newAsteroid.HitPoints = GameConstants.LARGE_ASTEROID_HIT_POINTS;
                    break;


                case AsteroidSize.MEDIUM:

                    newAsteroid.Scale = GameConstants.MEDIUM_ASTEROID_SCALE;
                    // calculate the direction and velocity based on angle
                    newAsteroid.Velocity =
                        MathUtilities.CalculateThrustVector(newAsteroidDirection, GameConstants.MEDIUM_ASTEROID_VELOCITY);

                    newAsteroid.Radius = GameConstants.MEDIUM_ASTEROID_COLL_RADIUS;
                    newAsteroid.DeltaPitch =
                        randomNumberService.GetNextRandomNumber(GameConstants.MEDIUM_ASTEROID_ROTATION_RANGE,
                        -(GameConstants.MEDIUM_ASTEROID_ROTATION_RANGE / 2.0f));

                    newAsteroid.DeltaYaw =
                        randomNumberService.GetNextRandomNumber(GameConstants.MEDIUM_ASTEROID_ROTATION_RANGE,
                        -(GameConstants.MEDIUM_ASTEROID_ROTATION_RANGE / 2.0f));

                    newAsteroid.DeltaRoll =
                        randomNumberService.GetNextRandomNumber(GameConstants.MEDIUM_ASTEROID_ROTATION_RANGE,
                        -(GameConstants.MEDIUM_ASTEROID_ROTATION_RANGE / 2.0f));
                    newAsteroid.HitPoints = GameConstants.MEDIUM_ASTEROID_HIT_POINTS;
                    break;


                case AsteroidSize.SMALL:
                    newAsteroid.Scale = GameConstants.SMALL_ASTEROID_SCALE;
                    // calculate the direction and velocity based on angle
                    newAsteroid.Velocity =
                        MathUtilities.CalculateThrustVector(newAsteroidDirection, GameConstants.SMALL_ASTEROID_VELOCITY);

                    newAsteroid.Radius = GameConstants.SMALL_ASTEROID_COLL_RADIUS;
                    newAsteroid.DeltaPitch =
                        randomNumberService.GetNextRandomNumber(GameConstants.SMALL_ASTEROID_ROTATION_RANGE,
                        -(GameConstants.SMALL_ASTEROID_ROTATION_RANGE / 2.0f));

                    newAsteroid.DeltaYaw =
                        randomNumberService.GetNextRandomNumber(GameConstants.SMALL_ASTEROID_ROTATION_RANGE,
                        -(GameConstants.SMALL_ASTEROID_ROTATION_RANGE / 2.0f));

                    newAsteroid.DeltaRoll =
                        randomNumberService.GetNextRandomNumber(GameConstants.SMALL_ASTEROID_ROTATION_RANGE,
                        -(GameConstants.SMALL_ASTEROID_ROTATION_RANGE / 2.0f));
                    newAsteroid.HitPoints = GameConstants.SMALL_ASTEROID_HIT_POINTS;
                    break;

                // input is invalid
                default:
                    // This is reached only if the size is not one of the three handled values. The
                    // asteroid has already been taken from the pool at this point.
                    throw new ArgumentException("asteroidSize must be valid value of AsteroidSize enum");
            }

            // asteroid now ready to add to the playfield
            return newAsteroid;
        }










        /// <summary>
        /// Determines where the next asteroid is going to start its journey
        /// </summary>
        /// <param name="bounds">Used to determine dimensions of field</param>
        /// <returns>Vector3 of starting position</returns>
        private Vector3 GetNextStartingLocation(ref BoundsRectangle bounds)
        {
            // randomly decide whether to start on width or length of field
            bool chooseWidth = randomNumberService.GetNextRandomBool();

            // determine where the asteroid is going to start its journey
            float width;
            float height;
            // The start position is always on the field boundary. One coordinate is pinned to an
            // edge and the other is random along that edge.
            if (chooseWidth) // start on width (left or right)
            {
                // start left or right
                width = randomNumberService.GetNextRandomBool() ? bounds.left : bounds.right;
                // start height as a random number between positive and negative vertical bounds
                height = randomNumberService.GetNextRandomNumber(Math.Abs(bounds.top) + Math.Abs(bounds.bottom), bounds.bottom);
            }
            else // start on height (top or bottom)
            {

                // start top or bottom
                height = randomNumberService.GetNextRandomBool() ? bounds.top : bounds.bottom;
                // start width as a random number between positive and negative horizontal bounds
                width = randomNumberService.GetNextRandomNumber(Math.Abs(bounds.left) + Math.Abs(bounds.right), bounds.left);

            }

            // new vector3 for starting position
            return new Vector3(width, height, 0.0f);
        }
        #endregion
        
        #region update and draw
        /// <summary>
        /// Updates attributes based on gametime. Checks for bounds issues etc
        /// </summary>
        /// <param name="gameTime">Gametime provided by XNA</param>
        public void Update(GameTime gameTime)
        {
            // Wrapping is checked after each move, so an asteroid that leaves one edge reappears
            // on the opposite edge in the same frame.
            foreach (Asteroid asteroid in asteroids)
            {
                asteroid.Update();

                boundsService.CheckGameObjectIsWithinBoundsAndWrapIfNecessary(asteroid);
            }

            // update the asteroid explosion particle effect
            asteroidExplosionProjectile.Update(gameTime);
        }


        /// <summary>
        /// Renders the asteroids in the provided gametime
        /// </summary>
        /// <param name="gameTime">Gametime</param>
        public void Draw(GameTime gameTime)
        {
            // Only active asteroids are drawn. Pooled objects keep their old state but are never
            // rendered.
            foreach (Asteroid asteroid in asteroids)
                gameObjectRenderer.Render(gameTime, asteroid);
        }
        #endregion
    }
}

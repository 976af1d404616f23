/*
 * Runs one play session. Content is loaded, game services are wired in, and bullet pools, the
 * player and the asteroid field are built; each frame then advances a three-state machine. INIT
 * starts the first wave. IN_GAME applies the input captured in HandleInput, updates the objects
 * and resolves collisions. GAME_OVER hides the ship and pushes a game-over screen. The rules
 * object given to the constructor is the shared state: it receives the player and asteroid
 * manager, decides waves, deaths, scores and messages, and supplies the six HUD label texts. Draw
 * renders in layers: backdrop sprite, 3D models and particles, HUD text, fading messages, then the
 * transition fade.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using XELibrary;
using XELibrary.ScreenManager;
using RockBlaster.GameRules;
using RockBlaster.Particles;
using RockBlaster.Scores;
#endregion

namespace RockBlaster.Screens
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields
        /// <summary>
        /// States of the machine in Update. The code only moves INIT to IN_GAME to GAME_OVER, and
        /// the switch's default case throws for any other value.
        /// </summary>
        enum GameplayStatus
        {
            INIT,
            IN_GAME,
            GAME_OVER
        };

        /// <summary>
        /// Created only if still null in LoadContent, so a second load reuses it. UnloadContent
        /// releases everything loaded through it.
        /// </summary>
        ContentManager content;
        SpriteFont gameFont;

        /// <summary>
        /// Set to INIT by the constructor and switched only inside Update.
        /// </summary>
        GameplayStatus gameplayStatus;
        /// <summary>
        /// Set to DELAY_BETWEEN_WAVES when the first wave starts in the INIT case.
        /// </summary>
        float timeBetweenWaves;

        Player player;

        AsteroidManager asteroidManager;
        BulletManager bulletManager;

        /// <summary>
        /// Supplied by the constructor. InitialisePlayerAndEnemyObjects then gives it this screen's
        /// player and asteroid manager, so the rules and the screen act on the same objects.
        /// </summary>
        IGameRules gameRules;

        /// <summary>
        /// A latch, so the high-score sound plays once per screen even while NewHighScore stays
        /// true on later frames.
        /// </summary>
        bool playedNewHighScoreAlertSound;

        /// <summary>
        /// Input snapshot written by HandleInput and read by the IN_GAME case of Update. If
        /// HandleInput returns early, these keep their previous values.
        /// </summary>
        float yawInput, thrustInput;
        bool firePressed, hyperspacePressed;

        /// <summary>
        /// Taken from the controller service in InitialiseServices. The cast there throws
        /// InvalidCastException if the active mapper is some other type.
        /// </summary>
        MeteorSwarmInputMapper playerInputMapper;
        Camera camera;

        /// <summary>
        /// Laid out inside the title-safe area. It is updated only in IN_GAME and receives the
        /// rules' status messages.
        /// </summary>
        FadingMessageWindow fadingMessageWindow;

        /// <summary>
        /// Each Projectile below wraps one particle system. The player's three projectiles go to
        /// Player and are advanced in UpdateProjectiles. The asteroid explosion system is wrapped
        /// by a Projectile created inline for AsteroidManager.
        /// </summary>
        ParticleSystem playerExplosionParticleSystem;
        Projectile playerExplosionProjectile;

        ParticleSystem playerHyperspaceParticleSystem;
        Projectile playerHyperspaceProjectile;

        ParticleSystem asteroidExplosionParticleSystem;

        ParticleSystem playerEngineParticleSystem;
        Projectile playerEngineProjectile;

        /// <summary>
        /// Filled from Game.Services in InitialiseServices. boundsService is the exception: it is
        /// built there from the unprojected playfield rectangle rather than looked up.
        /// </summary>
        IAudioManager audioManager;
        IRandomNumberService randomNumberService;
        IGameObjectRenderer gameObjectRenderer;
        IViewportConfigurationService viewportConfigurationService;
        IBoundsService boundsService;
        IGameObjectCollisionService gameObjectCollisionService;
        IGameConfigurationService gameConfigurationService;
        IBackgroundMusicPlaybackService backgroundMusicPlaybackService;
        IHighScoreSharingService scoreSharingService;

        /// <summary>
        /// Stays at 1 in this class. It is used both to place the value labels and to draw all HUD
        /// strings.
        /// </summary>
        private float fontScaleAmount = 1f;
        /// <summary>
        /// Computed from the camera viewport. It anchors the HUD labels and the fading message
        /// window.
        /// </summary>
        Rectangle titleSafeArea;
        
        /// <summary>
        /// Both pools are filled with MAX_ALLOWED_BULLETS bullets in InitaliseBulletPools and
        /// handed to BulletManager.
        /// </summary>
        IObjectPool<StandardBullet> standardBulletPool;
        IObjectPool<RapidFireBullet> rapidFireBulletPool;

        // managed objects
        Model playerModel;
        /// <summary>
        /// Shared by every pooled bullet of both types.
        /// </summary>
        Model playerBulletModel;
        Model asteroidModel;

        Texture2D playerTexture;
        Texture2D playerBulletTexture;
        Texture2D asteroidTexture;        
        /// <summary>
        /// Its asset name comes from the rules, and its size drives backdropScaleFactor.
        /// </summary>
        Texture2D backdropTexture;
        Texture2D hintBackdropTexture;

        /// <summary>
        /// Each HUD anchor has a header position and a value position, plus a shadow copy of each
        /// moved by TEXT_SHADOW_OFFSET_VECTOR. They are recomputed only when the rules set
        /// UpdateLabelPositions; until then they stay at their last values, starting at zero.
        /// </summary>
        Vector2 topLeftHeaderPosition = new Vector2();
        Vector2 topLeftHeaderShadowPosition = new Vector2();
        Vector2 topLeftValuePosition = new Vector2();
        Vector2 topLeftValueShadowPosition = new Vector2();

        Vector2 topRightHeaderPosition = new Vector2();
        Vector2 topRightHeaderShadowPosition = new Vector2();
        Vector2 topRightValuePosition = new Vector2();
        Vector2 topRightValueShadowPosition = new Vector2();

        Vector2 topCenterHeaderPosition = new Vector2();
        Vector2 topCenterHeaderShadowPosition = new Vector2();
        Vector2 topCenterValuePosition = new Vector2();
        Vector2 topCenterValueShadowPosition = new Vector2();

        Vector2 bottomLeftHeaderPosition = new Vector2();
        Vector2 bottomLeftHeaderShadowPosition = new Vector2();
        Vector2 bottomLeftValuePosition = new Vector2();
        Vector2 bottomLeftValueShadowPosition = new Vector2();

        Vector2 bottomRightHeaderPosition = new Vector2();
        Vector2 bottomRightHeaderShadowPosition = new Vector2();
        Vector2 bottomRightValuePosition = new Vector2();
        Vector2 bottomRightValueShadowPosition = new Vector2();

        Vector2 bottomCenterHeaderPosition = new Vector2();
        Vector2 bottomCenterHeaderShadowPosition = new Vector2();
        Vector2 bottomCenterValuePosition = new Vector2();
        Vector2 bottomCenterValueShadowPosition = new Vector2();

        /// <summary>
        /// Viewport size divided by backdrop texture size, so the backdrop fills the viewport. For
        /// example, a 1280x720 viewport and a 1024x512 texture give (1.25, 1.40625).
        /// </summary>
        private Vector2 backdropScaleFactor = new Vector2();
        #endregion

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen(IGameRules gameRules)
        {
            // Transitions are handled by the GameScreen base class. Draw uses the resulting
            // TransitionPosition and TransitionAlpha for the fade.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(5);
            // INIT makes the first Update start wave one and switch to IN_GAME.
            gameplayStatus = GameplayStatus.INIT;

            this.gameRules = gameRules;
            this.playedNewHighScoreAlertSound = false;
        }

        /// <summary>
        /// The order matters. InitialiseServices reads backdropTexture and gameFont, so assets load
        /// first. The particle projectiles and boundsService it creates are needed by
        /// InitialisePlayerAndEnemyObjects, as are the pools from InitaliseBulletPools.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            LoadFontsModelsAndTextures();
            InitialiseServices();
            InitaliseBulletPools();
            InitialisePlayerAndEnemyObjects();

            // Resets the game's elapsed-time counter, so the time spent loading is not fed to the
            // next Update as one long frame.
            ScreenManager.Game.ResetElapsedTime();
            
            // Music is stopped again in the GAME_OVER case just before GameOverScreen is added.
            backgroundMusicPlaybackService.StartBackgroundMusic("Music\\soundroll-actionb");
        }

        /// <summary>
        /// Removes the camera component that InitialiseServices added to Game.Components, then
        /// releases this screen's content.
        /// </summary>
        public override void UnloadContent()
        { 
            ScreenManager.Game.Components.Remove(camera);
            content.Unload();
        }

        /// <summary>
        /// Fixed asset paths are used for everything except the backdrop, whose name comes from the
        /// rules.
        /// </summary>
        private void LoadFontsModelsAndTextures()
        {
            gameFont = content.Load<SpriteFont>("Fonts\\PressStart-18-Regular");

            playerModel = content.Load<Model>("Models\\SpaceFighter01");
            playerBulletModel = content.Load<Model>("Models\\player_bullet");
            asteroidModel = content.Load<Model>("Models\\asteroid1");

            playerTexture = content.Load<Texture2D>("Textures\\F01_512_0");
            playerBulletTexture = content.Load<Texture2D>("Textures\\player_bullet_texture");
            asteroidTexture = content.Load<Texture2D>("Textures\\asteroid1_0");
            // The backdrop differs per rule set because its asset name is read from the rules
            // object.
            backdropTexture = content.Load<Texture2D>(gameRules.BackgroundTexture);
            hintBackdropTexture = content.Load<Texture2D>("Textures\\gradient");
        }

        /// <summary>
        /// Does more than look up services. It also builds and registers the camera, derives the
        /// title-safe area, the backdrop scale and the playfield bounds, creates the four particle
        /// systems and the message window. A service that is not registered comes back as null, and
        /// the first use of it throws.
        /// </summary>
        private void InitialiseServices()
        {
            randomNumberService = (IRandomNumberService)ScreenManager.Game.Services.GetService(typeof(IRandomNumberService));
            gameObjectRenderer = (IGameObjectRenderer)ScreenManager.Game.Services.GetService(typeof(IGameObjectRenderer));
            viewportConfigurationService = (IViewportConfigurationService)ScreenManager.Game.Services.GetService(typeof(IViewportConfigurationService));
            gameObjectCollisionService = (IGameObjectCollisionService)ScreenManager.Game.Services.GetService(typeof(IGameObjectCollisionService));
            audioManager = (IAudioManager)ScreenManager.Game.Services.GetService(typeof(IAudioManager));
            gameConfigurationService = (IGameConfigurationService)ScreenManager.Game.Services.GetService(typeof(IGameConfigurationService));
            backgroundMusicPlaybackService = (IBackgroundMusicPlaybackService)ScreenManager.Game.Services.GetService(typeof(IBackgroundMusicPlaybackService));
            scoreSharingService = (IHighScoreSharingService)ScreenManager.Game.Services.GetService(typeof(IHighScoreSharingService));
            ILoggedInGamerService loggedInGamerService = (ILoggedInGamerService)ScreenManager.Game.Services.GetService(typeof(ILoggedInGamerService));

            ThraeX.Input.IControllerService controllerService = (ThraeX.Input.IControllerService)ScreenManager.Game.Services.GetService(typeof(ThraeX.Input.IControllerService));
            // If the controller service itself is not registered, this call throws
            // NullReferenceException.
            playerInputMapper = (MeteorSwarmInputMapper)controllerService.GetActiveGameInputMapper();
            
            // Uses player one's viewport. The Z position is replaced by CAMERA_PULL_OUT and the
            // other coordinates are kept, so only the distance back from the scene changes.
            camera = new OrthagonalCamera(ScreenManager.Game);
            camera.Viewport = viewportConfigurationService.GetViewportFor(PlayerIndex.One);
            Vector3 cameraPosWithPullOut = camera.Position;
            cameraPosWithPullOut.Z = GameConstants.CAMERA_PULL_OUT;
            camera.Position = cameraPosWithPullOut;
            // Added as a game component; UnloadContent removes it again.
            ScreenManager.Game.Components.Add(camera);

            Viewport viewport = camera.Viewport;
            titleSafeArea = Utility.GetTitleSafeArea(viewport);

            // The float casts keep the division from truncating as integer division would.
            backdropScaleFactor.X = (float)camera.Viewport.Width / (float)backdropTexture.Width;
            backdropScaleFactor.Y = (float)camera.Viewport.Height / (float)backdropTexture.Height;

            // create top left and bottom right 3D points near the far end of the depth range and unproject them, building the playfield bounds
            Vector3 nearSourceTopLeft = new Vector3(viewport.X, viewport.Y, 0.999965f);
            // The bottom-right corner is the viewport origin plus its width and height, at the
            // same depth as the top-left corner.
            Vector3 nearSourceBottomRight = new Vector3(viewport.X + viewport.Width, viewport.Y + viewport.Height, 0.999965f);

            // Unproject with an identity world matrix maps the screen corners into world
            // coordinates. These give the world-space edges of what the camera sees at that depth.
            Vector3 topLeftNear = camera.Viewport.Unproject(nearSourceTopLeft, camera.Projection, camera.View, Matrix.Identity);
            Vector3 bottomRightNear = camera.Viewport.Unproject(nearSourceBottomRight, camera.Projection, camera.View, Matrix.Identity);

            // Built from the unprojected corners: top and left from the top-left point, right and
            // bottom from the bottom-right point. BoundsService also receives PLAYFIELD_BUFFER.
            BoundsRectangle boundsPlayfield = new BoundsRectangle();
            boundsPlayfield.top = topLeftNear.Y;
            boundsPlayfield.left = topLeftNear.X;
            boundsPlayfield.right = bottomRightNear.X;
            boundsPlayfield.bottom = bottomRightNear.Y;
            boundsService = new BoundsService(boundsPlayfield, GameConstants.PLAYFIELD_BUFFER); 

            // Each particle system is initialised and given the camera's view and projection once,
            // here, after the camera has been positioned. The second Projectile argument differs
            // per effect: 20, 2 and 30.
            playerExplosionParticleSystem = new ExplosionParticleSystem(ScreenManager.Game, content);
            playerExplosionParticleSystem.Initialize();
            playerExplosionParticleSystem.SetCamera(camera.View, camera.Projection);
            playerExplosionProjectile = new Projectile(playerExplosionParticleSystem, 20);

            playerHyperspaceParticleSystem = new HyperspaceParticleSystem(ScreenManager.Game, content);
            playerHyperspaceParticleSystem.Initialize();
            playerHyperspaceParticleSystem.SetCamera(camera.View, camera.Projection);
            playerHyperspaceProjectile = new Projectile(playerHyperspaceParticleSystem, 2);

            // No Projectile is kept in a field for this system. One is created inline when
            // AsteroidManager is built.
            asteroidExplosionParticleSystem = new AsteroidExplosionParticleSystem(ScreenManager.Game, content);
            asteroidExplosionParticleSystem.Initialize();
            asteroidExplosionParticleSystem.SetCamera(camera.View, camera.Projection);

            playerEngineParticleSystem = new EngineParticleSystem(ScreenManager.Game, content);
            playerEngineParticleSystem.Initialize();
            playerEngineParticleSystem.SetCamera(camera.View, camera.Projection);
            playerEngineProjectile = new Projectile(playerEngineParticleSystem, 30);

            fadingMessageWindow = new FadingMessageWindow(titleSafeArea, gameFont, hintBackdropTexture);
        }

        /// <summary>
        /// Each loop pass creates one bullet of each type. Both pools therefore end up with exactly
        /// MAX_ALLOWED_BULLETS objects, all scaled by BULLET_SCALE_FACTOR.
        /// </summary>
        void InitaliseBulletPools()
        {
            standardBulletPool = new ObjectPool<StandardBullet>(GameConstants.MAX_ALLOWED_BULLETS);
            rapidFireBulletPool = new ObjectPool<RapidFireBullet>(GameConstants.MAX_ALLOWED_BULLETS);

            for (int i = 0; i < GameConstants.MAX_ALLOWED_BULLETS; i++)
            {
                StandardBullet standardBullet = new StandardBullet(playerBulletModel, playerBulletTexture, 40);
                standardBullet.Scale = GameConstants.BULLET_SCALE_FACTOR;
                standardBulletPool.PutObjectInPool(standardBullet);
                
                RapidFireBullet rapidFireBullet = new RapidFireBullet(playerBulletModel, playerBulletTexture, 40);
                rapidFireBullet.Scale = GameConstants.BULLET_SCALE_FACTOR;
                rapidFireBulletPool.PutObjectInPool(rapidFireBullet);
            }
        }

        /// <summary>
        /// The lighting colours on the ship object are set before Player receives it, along with
        /// the shared services and the three player projectiles.
        /// </summary>
        private void InitialisePlayerAndEnemyObjects()
        {
            GameObject playerGameObject = new GameObject(playerModel, playerTexture, 175);
            playerGameObject.AmbientLightColor = new Vector3(0.05f, 0.05f, 0.01f);
            playerGameObject.DiffuseColor = new Vector3(0.5f, 0.5f, 1f);
            playerGameObject.EmissiveColor = new Vector3(0.5f, 0.5f, 1f);
            player = new Player(boundsService, randomNumberService, gameObjectRenderer,
                audioManager, playerGameObject, playerExplosionProjectile, playerHyperspaceProjectile, playerEngineProjectile);

            // The explosion Projectile built here wraps the asteroid explosion system. It is
            // passed with the pool size SIZE_OF_ASTEROID_POOL.
            asteroidManager = new AsteroidManager(
                asteroidModel,
                asteroidTexture,
                gameObjectRenderer,
                randomNumberService,
                boundsService,
                audioManager,
                new Projectile(asteroidExplosionParticleSystem),
                GameConstants.SIZE_OF_ASTEROID_POOL);

            bulletManager = new BulletManager(standardBulletPool, rapidFireBulletPool, audioManager, boundsService, gameObjectRenderer);

            // The rules hold references to the same player and asteroid manager that this screen
            // updates and draws.
            gameRules.Player = player;
            gameRules.AsteroidManager = asteroidManager;
        }
        #endregion

        #region Update
        /// <summary>
        /// Runs the per-frame state machine. Collisions are resolved only in IN_GAME, and only on
        /// frames when no new wave was started.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Except in GAME_OVER, the base class is always told the screen is uncovered, even
            // with a pause or alert screen on top. Only in GAME_OVER is the real covered flag
            // passed through.
            bool newCoveredByOtherScreen = (gameplayStatus == GameplayStatus.GAME_OVER ? coveredByOtherScreen : false);
            base.Update(gameTime, otherScreenHasFocus, newCoveredByOtherScreen);

            // The switch runs while the screen is active. In GAME_OVER it also runs when another
            // screen has focus, so asteroids and particles keep animating behind the game-over
            // screen.
            if (IsActive || gameplayStatus == GameplayStatus.GAME_OVER)
            {
                switch (gameplayStatus)
                {
                    case GameplayStatus.INIT:
                        {
                            // start of game - start on first wave
                            gameRules.StartNewWave();
                            // The switch to IN_GAME happens in the same frame, so StartNewWave
                            // runs here exactly once.
                            gameplayStatus = GameplayStatus.IN_GAME;
                            this.timeBetweenWaves = GameConstants.DELAY_BETWEEN_WAVES;

                            break;
                        }

                    case GameplayStatus.IN_GAME:
                        {
                            // The message window and the player projectiles advance every IN_GAME
                            // frame, whether the player is alive or not.
                            fadingMessageWindow.Update(gameTime);

                            UpdateProjectiles(gameTime);

                            // Only a living ship takes steering, thrust, fire and hyperspace
                            // input. The stored input is ignored while the ship is in any other
                            // state.
                            if (player.PlayerState == PlayerState.ALIVE)
                            {
                                player.YawScalar = yawInput;
                                player.ThrustScalar = thrustInput;

                                // Firing needs both the button and the rules' permission. The
                                // bullet starts from the ship's current location, velocity and
                                // orientation.
                                if (firePressed && gameRules.IsPlayerFiringAllowed)
                                {
                                    GameObject playerGameObject = player.PlayerGameObject;
                                    bulletManager.FireBullet(playerGameObject.Location, playerGameObject.Velocity, playerGameObject.Yaw, playerGameObject.Pitch, playerGameObject.Roll);
                                }

                                // A hyperspace jump is handed to the rules and stops rumble.
                                // Otherwise rumble follows the thrust amount.
                                if (hyperspacePressed)
                                {
                                    gameRules.PlayerHyperspaceJump(gameTime);
                                    playerInputMapper.KillRumble();
                                }
                                else
                                {
                                    playerInputMapper.EngineRumble(thrustInput);
                                }
                            }

                            // The player, asteroids and bullets are all updated before the rules,
                            // and the rules' flags read below come after gameRules.Update.
                            player.Update(gameTime);
                            asteroidManager.Update(gameTime);
                            bulletManager.Update(gameTime);
                            gameRules.Update(gameTime);

                            // On a frame where the rules ask for a new wave, the wave starts and
                            // both collision checks are skipped for that frame.
                            if (gameRules.IsAsteroidSpawnRequired)
                            {
                                gameRules.StartNewWave();
                            }
                            else
                            {
                                // see if any of the bullets have hit any of the asteroids
                                CheckForCollisionsBetweenBulletsAndAsteroids(bulletManager.Bullets,
                                    asteroidManager.Asteroids);

                                // see if player has hit an asteroid
                                if (player.PlayerState == PlayerState.ALIVE &&
                                    !player.IsInvulnerable)
                                {
                                    // Runs only while the ship is alive and not invulnerable.
                                    CheckForCollisionsBetweenPlayerAndAsteroids(player, asteroidManager.Asteroids);
                                }
                            }

                            // Called on every IN_GAME frame for as long as the player state is
                            // DEAD.
                            if (player.PlayerState == PlayerState.DEAD)
                            {
                                playerInputMapper.ExplosionRumble();
                            }

                            // Each of the following rules flags is checked every frame and
                            // triggers its own sound, screen or message.
                            if (gameRules.IsExtendPlay)
                            {
                                audioManager.PlaySound("sf-production_levelup07");
                            }

                            if (gameRules.IsGameOver)
                            {
                                // From the next Update on, the GAME_OVER case runs instead.
                                gameplayStatus = GameplayStatus.GAME_OVER;
                            }

                            if (gameRules.IsAlarmRequired)
                            {
                                audioManager.PlaySound("blastwavefx-mouseoversweepershort");
                            }

                            // The latch makes the sound play once, even though the flag stays
                            // true.
                            if(gameRules.NewHighScore && !playedNewHighScoreAlertSound)
                            {
                                playedNewHighScoreAlertSound = true;
                                audioManager.PlaySound("arcadepowerup_highscore");
                            }

                            if (gameRules.HasPopupMessage)
                            {
                                // Goes through AddExtraScreen, so the engine and rumble are cut
                                // before the alert is pushed.
                                AddExtraScreen(new AlertBoxScreen(gameRules.PopupMessage));
                            }

                            if (gameRules.HasStatusMessage)
                            {
                                // Status messages are queued for the fading window rather than
                                // shown as a blocking screen.
                                fadingMessageWindow.QueueMultilineMessageForDisplay(gameRules.StatusMessages);
                            }

                            
                            break;
                        }

                    // Runs every frame after the game ends. Bullets are cleared, the engine is
                    // stopped and the ship is made fully transparent, while asteroids and
                    // projectiles keep updating.
                    case GameplayStatus.GAME_OVER:
                        {
                            bulletManager.KillAllBullets();

                            player.KillEngine();
                            player.PlayerGameObject.Alpha = 0f;
                            
                            UpdateProjectiles(gameTime);
                            asteroidManager.Update(gameTime);
                            
                            // GameOverScreen is pushed, and the music stopped, only on a frame
                            // when this screen is reported active.
                            if (IsActive)
                            {
                                backgroundMusicPlaybackService.StopBackgroundMusic();
                                ScreenManager.AddScreen(new GameOverScreen(gameRules));
                            }
                            break;
                        }

                    default:
                        {
                            // Reached only if gameplayStatus holds a value outside the three enum
                            // members.
                            throw new ArgumentException("Invalid value for gameplayStatus");
                        }
                }
            }
        }
        
        /// <summary>
        /// Advances only the player's three projectiles. The asteroid explosion Projectile belongs
        /// to AsteroidManager.
        /// </summary>
        void UpdateProjectiles(GameTime gameTime) 
        {
            playerEngineProjectile.Update(gameTime);
            playerExplosionProjectile.Update(gameTime);
            playerHyperspaceProjectile.Update(gameTime);
        }
        #endregion

        #region Handle Input
        /// <summary>
        /// Captures input into fields for Update to use. It does nothing while the screen is
        /// inactive.
        /// </summary>
        public override void HandleInput()
        {
            // ignore this call if we aren't active
            if (!IsActive)
            {
                return;
            }

            // handle on screen requests
            if (playerInputMapper.Pause)
            {
                // pause requested - push pause screen onto stack, and return immediately to avoid
                // flickering the ship's thruster
                AddExtraScreen(new PauseMenuScreen());
                // Returning here skips the field updates below, so the previous values remain
                // stored.
                return;
            }

            // update game specific user input
            yawInput = -playerInputMapper.Rotation;
            thrustInput = playerInputMapper.Thrust;
            firePressed = playerInputMapper.FireWeapon;
            hyperspacePressed = playerInputMapper.EnterHyperspace;
        }

        /// <summary>
        /// Used for the pause menu and alert popups. It stops the engine and rumble before pushing
        /// the new screen, so neither carries on beneath it.
        /// </summary>
        private void AddExtraScreen(GameScreen screen)
        {
            // kill player's engine when switching screens
            player.KillEngine();
            playerInputMapper.KillRumble();

            // add as extra screen
            ScreenManager.AddScreen(screen);
        }
        #endregion

        #region Collision detection and response
        /// <summary>
        /// Uses a swept test. Each bullet's movement ray is tested against each asteroid's bounding
        /// sphere. It counts as a hit only when the hit distance is no more than the bullet's
        /// speed, and only when the hit point is inside the playfield bounds. For example, at speed
        /// 40 a sphere reached at 25 is a hit, while one at 60 is not hit this frame.
        /// </summary>
        private void CheckForCollisionsBetweenBulletsAndAsteroids(AbstractBullet[] bullets,
            Asteroid[] asteroids)
        {            
            for (int bulletIndex = 0; bulletIndex < bullets.Length; bulletIndex++)
            {
                AbstractBullet bullet = bullets[bulletIndex];

                for (int asteroidIndex = 0; asteroidIndex < asteroids.Length; asteroidIndex++)
                {
                    Asteroid asteroid = asteroids[asteroidIndex];

                    // Entries cleared earlier in this pass are null and skipped.
                    if (asteroid != null && bullet != null)
                    {
                        Ray bulletMovementRay = bullet.MovementRay;

                        float? intersection = asteroid.BoundingSphere.Intersects(bulletMovementRay);
                        
                        if (intersection.HasValue && intersection.Value <= bullet.Velocity.Length())
                        {
                            // The world-space hit point is the ray origin plus its direction times
                            // the hit distance. It is used only for the bounds check.
                            Vector3 collisionPosition = bulletMovementRay.Position +
                                bulletMovementRay.Direction * intersection.Value;

                            if (boundsService.IsLocationWithinBounds(collisionPosition))
                            {
                                // A negative time remaining marks the bullet as spent, whether or
                                // not the asteroid is destroyed.
                                bullet.TimeRemaining = -1;

                                // With hit points enabled, each hit subtracts the bullet's damage
                                // and shows an explosion. For example, 3 hit points and 1 damage
                                // per bullet take three hits. Without hit points, the first
                                // in-bounds hit destroys the asteroid.
                                if (gameRules.HitpointsEnabled)
                                {
                                    asteroid.HitPoints -= bullet.DamagePoints;
                                    asteroidManager.TriggerExplosionProjectileForAsteroid(asteroid.Location);
                                }

                                if (!gameRules.HitpointsEnabled || asteroid.HitPoints <= 0)
                                {
                                    // The asteroid is split and scored by size. Both array entries
                                    // are then cleared, so neither can match again in this pass.
                                    asteroidManager.RemoveAsteroidAndReplaceWithSmallerAsteroids(asteroid);

                                    gameRules.KillAsteroid(asteroid.AsteroidSize);
                                    
                                    bullets[bulletIndex] = null;
                                    asteroids[asteroidIndex] = null;
                                }
                                
                                // A bullet stops at the first asteroid it hits in bounds. A hit
                                // outside the bounds does not break, so later asteroids are still
                                // tested.
                                break;
                            }
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the roles of the bullet check: each asteroid's movement ray is tested against the
        /// player's bounding sphere. The loop stops after the first collision that calls
        /// KillPlayer.
        /// </summary>
        private void CheckForCollisionsBetweenPlayerAndAsteroids(
            Player playerToTest, GameObject[] asteroids)
        {
            GameObject playerGameObject = playerToTest.PlayerGameObject;

            for (int asteroidIndex = 0; asteroidIndex < asteroids.Length; asteroidIndex++)
            {
                GameObject asteroid = asteroids[asteroidIndex];

                Ray asteroidMovementRay = asteroid.MovementRay;
                float? intersection = playerGameObject.BoundingSphere.Intersects(asteroidMovementRay);

                // As with bullets, a hit counts only within one frame's movement, given by the
                // asteroid's speed, and only at an in-bounds point.
                if (intersection.HasValue && intersection.Value <= asteroid.Velocity.Length())
                {
                    Vector3 collisionPosition = asteroidMovementRay.Position +
                                asteroidMovementRay.Direction * intersection.Value;

                    if (boundsService.IsLocationWithinBounds(collisionPosition))
                    {
                        gameRules.KillPlayer();
                        break;
                    }
                }
                else
                {
                    // in the unlikely case that there is no intersection with the asteroid's movement ray
                    // using the sphere of projected movement along its path, do a final check where the asteroid and player
                    // have a direct collision
                    if (playerGameObject.BoundingSphere.Intersects(asteroid.BoundingSphere))
                    {
                        gameRules.KillPlayer();
                        break;
                    }
                }
            }
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draws the gameplay screen.
        /// This is very similar to how painting physical objects 
        /// works in the real world: first paint the background,
        /// then the objects on top of it and finally whatever needs 
        /// to be in the very front. Here is the logical order:
        /// 1. The clear of the backbuffer is effectively our background
        /// 2. Next, we draw the space sky background
        /// 3. We then draw the 3d models
        /// 4. Finally we draw the 2d sprites, for example the
        ///    ship's ui
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The separator viewports are cleared black first, then the camera viewport is
            // selected and cleared before anything is drawn into it.
            List<Viewport> separatorViewports = viewportConfigurationService.GetViewportSeparators();

            for (int i = 0; i < separatorViewports.Count; i++)
            {
                ScreenManager.Game.GraphicsDevice.Viewport = separatorViewports[i];
                ScreenManager.Game.GraphicsDevice.Clear(Color.Black);
            }

            ScreenManager.Game.GraphicsDevice.Viewport = camera.Viewport;
            ScreenManager.Game.GraphicsDevice.Clear(Color.Black);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // The backdrop is drawn first with its own Begin and End, so it sits behind every
            // model.
            DrawBackdrop(gameTime, spriteBatch);

            // SpriteBatch changes device state. Depth is re-enabled and blending and
            // wrap sampling are set back before the 3D models are drawn.
            ScreenManager.Game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            ScreenManager.Game.GraphicsDevice.BlendState = BlendState.Opaque;
            ScreenManager.Game.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

            // The renderer receives this frame's camera matrices before the asteroids, bullets and
            // player are drawn.
            gameObjectRenderer.CameraProjection = camera.Projection;
            gameObjectRenderer.CameraView = camera.View;

            asteroidManager.Draw(gameTime);
            bulletManager.Draw(gameTime);
            player.Draw(gameTime);
            
            // The particle systems are drawn after the models, using the matrices given to them in
            // InitialiseServices.
            playerExplosionParticleSystem.Draw(gameTime);
            playerHyperspaceParticleSystem.Draw(gameTime);
            asteroidExplosionParticleSystem.Draw(gameTime);
            playerEngineParticleSystem.Draw(gameTime);

            // HUD text and fading messages are drawn last, on top of the models and particles.
            DrawScoreWavesLivesText(gameTime, spriteBatch);
            
            fadingMessageWindow.Draw(gameTime, spriteBatch);
            
            // The viewport goes back to the default before the fade, so the fade is applied to
            // that viewport rather than the camera's.
            ScreenManager.Game.GraphicsDevice.Viewport = viewportConfigurationService.DefaultViewport;

            // If the game is transitioning between screens
            // fade to black based on the transition alpha
            if (TransitionPosition > 0)
            {
                // A fade is applied only while TransitionPosition is above zero. The argument is
                // 255 minus TransitionAlpha, so a TransitionAlpha of 255 passes 0 and one of 55
                // passes 200.
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
            }
        }

        /// <summary>
        /// Draws the space backdrop texture.
        /// </summary>
        private void DrawBackdrop(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Layer depth 1 with back-to-front sorting keeps the backdrop behind any sprite drawn
            // later in this batch.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            spriteBatch.Draw(backdropTexture, Vector2.Zero, null, Color.White,
                0.0f, Vector2.Zero, backdropScaleFactor, SpriteEffects.None, 1);

            spriteBatch.End();
        }

        /// <summary>
        /// Draws each of the six HUD anchors as a header and a value, each with a shadow copy.
        /// Positions are recomputed only when the rules set UpdateLabelPositions, otherwise the
        /// last ones are reused. The current strings are always read from the rules at draw time.
        /// </summary>
        private void DrawScoreWavesLivesText(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (gameRules.UpdateLabelPositions)
            {
                // Header positions use the default scale arguments. Value positions pass
                // fontScaleAmount and an extra 1, so headers and values at the same anchor are
                // placed differently.
                topLeftHeaderPosition = Utility.GetPixelAlignedFontPositionFor(
                    titleSafeArea, gameFont, gameRules.TopLeftStatusHeader, TextAnchor.TopLeft);
                topLeftHeaderShadowPosition = Vector2.Add(topLeftHeaderPosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

                topLeftValuePosition = Utility.GetPixelAlignedFontPositionFor(
                    titleSafeArea, gameFont, gameRules.TopLeftStatusValue, TextAnchor.TopLeft, fontScaleAmount, 1);
                topLeftValueShadowPosition = Vector2.Add(topLeftValuePosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

                topCenterHeaderPosition = Utility.GetPixelAlignedFontPositionFor(
                    titleSafeArea, gameFont, gameRules.TopCenterStatusHeader, TextAnchor.TopCenter);
                topCenterHeaderShadowPosition = Vector2.Add(topCenterHeaderPosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

                topCenterValuePosition = Utility.GetPixelAlignedFontPositionFor(
                    titleSafeArea, gameFont, gameRules.TopCenterStatusValue, TextAnchor.TopCenter, fontScaleAmount, 1);
                topCenterValueShadowPosition = Vector2.Add(topCenterValuePosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

                topRightHeaderPosition = Utility.GetPixelAlignedFontPositionFor(
                    titleSafeArea, gameFont, gameRules.TopRightStatusHeader, TextAnchor.TopRight);
                topRightHeaderShadowPosition = Vector2.Add(topRightHeaderPosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

                topRightValuePosition = Utility.GetPixelAlignedFontPositionFor(
                    titleSafeArea, gameFont, gameRules.TopRightStatusValue, TextAnchor.TopRight, fontScaleAmount, 1);
                topRightValueShadowPosition = Vector2.Add(topRightValuePosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

                bottomLeftHeaderPosition = Utility.GetPixelAlignedFontPositionFor(
                    titleSafeArea, gameFont, gameRules.BottomLeftStatusHeader, TextAnchor.BottomLeft);
                bottomLeftHeaderShadowPosition = Vector2.Add(bottomLeftHeaderPosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

                bottomLeftValuePosition = Utility.GetPixelAlignedFontPositionFor(
                    titleSafeArea, gameFont, gameRules.BottomLeftStatusValue, TextAnchor.BottomLeft, fontScaleAmount, 1);
                bottomLeftValueShadowPosition = Vector2.Add(bottomLeftValuePosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

                bottomCenterHeaderPosition = Utility.GetPixelAlignedFontPositionFor(
                    titleSafeArea, gameFont, gameRules.BottomCenterStatusHeader, TextAnchor.BottomCenter);
                bottomCenterHeaderShadowPosition = Vector2.Add(bottomCenterHeaderPosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

                bottomCenterValuePosition = Utility.GetPixelAlignedFontPositionFor(
                    titleSafeArea, gameFont, gameRules.BottomCenterStatusValue, TextAnchor.BottomCenter, fontScaleAmount, 1);
                bottomCenterValueShadowPosition = Vector2.Add(bottomCenterValuePosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

                bottomRightHeaderPosition = Utility.GetPixelAlignedFontPositionFor(
                    titleSafeArea, gameFont, gameRules.BottomRightStatusHeader, TextAnchor.BottomRight);
                bottomRightHeaderShadowPosition = Vector2.Add(bottomRightHeaderPosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);

                bottomRightValuePosition = Utility.GetPixelAlignedFontPositionFor(
                    titleSafeArea, gameFont, gameRules.BottomRightStatusValue, TextAnchor.BottomRight, fontScaleAmount, 1);
                bottomRightValueShadowPosition = Vector2.Add(bottomRightValuePosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);
            }

            // Back-to-front sorting means each shadow, drawn at depth 1, lands behind its text at
            // depth 0, whatever the call order below.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            // Top-left anchor: two shadow strings at depth 1, then the header and value in white
            // at depth 0.
            spriteBatch.DrawString(
                gameFont,
                gameRules.TopLeftStatusHeader,
                topLeftHeaderShadowPosition, GameConstants.TEXT_SHADOW_COLOR, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 1);
            spriteBatch.DrawString(
                gameFont,
                gameRules.TopLeftStatusValue,
                topLeftValueShadowPosition, GameConstants.TEXT_SHADOW_COLOR, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 1);
            spriteBatch.DrawString(
                gameFont,
                gameRules.TopLeftStatusHeader,
                topLeftHeaderPosition, Color.White, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 0);
            spriteBatch.DrawString(
                gameFont,
                gameRules.TopLeftStatusValue,
                topLeftValuePosition, Color.White, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 0);

            // Top-center anchor, drawn the same way as top-left.
            spriteBatch.DrawString(
                gameFont,
                gameRules.TopCenterStatusHeader,
                topCenterHeaderShadowPosition, GameConstants.TEXT_SHADOW_COLOR, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 1);
            spriteBatch.DrawString(
                gameFont,
                gameRules.TopCenterStatusValue,
                topCenterValueShadowPosition, GameConstants.TEXT_SHADOW_COLOR, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 1);
            spriteBatch.DrawString(
                gameFont,
                gameRules.TopCenterStatusHeader,
                topCenterHeaderPosition, Color.White, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 0);
            spriteBatch.DrawString(
                gameFont,
                gameRules.TopCenterStatusValue,
                topCenterValuePosition, Color.White, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 0);

            // Top-right anchor, drawn the same way.
            spriteBatch.DrawString(
                gameFont,
                gameRules.TopRightStatusHeader,
                topRightHeaderShadowPosition, GameConstants.TEXT_SHADOW_COLOR, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 1);
            spriteBatch.DrawString(
                gameFont,
                gameRules.TopRightStatusValue,
                topRightValueShadowPosition, GameConstants.TEXT_SHADOW_COLOR, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 1);
            spriteBatch.DrawString(
                gameFont,
                gameRules.TopRightStatusHeader,
                topRightHeaderPosition,
                Color.White, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 0);
            spriteBatch.DrawString(
                gameFont,
                gameRules.TopRightStatusValue,
                topRightValuePosition,
                Color.White, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 0);

            // Bottom-left anchor, drawn the same way.
            spriteBatch.DrawString(
                gameFont,
                gameRules.BottomLeftStatusHeader,
                bottomLeftHeaderShadowPosition, GameConstants.TEXT_SHADOW_COLOR, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 1);
            spriteBatch.DrawString(
                gameFont,
                gameRules.BottomLeftStatusValue,
                bottomLeftValueShadowPosition, GameConstants.TEXT_SHADOW_COLOR, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 1);
            spriteBatch.DrawString(
                gameFont,
                gameRules.BottomLeftStatusHeader,
                bottomLeftHeaderPosition, Color.White, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 0);
            spriteBatch.DrawString(
                gameFont,
                gameRules.BottomLeftStatusValue,
                bottomLeftValuePosition, Color.White, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 0);

            // Bottom-center anchor, drawn the same way.
            spriteBatch.DrawString(
                gameFont,
                gameRules.BottomCenterStatusHeader,
                bottomCenterHeaderShadowPosition, GameConstants.TEXT_SHADOW_COLOR, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 1);
            spriteBatch.DrawString(
                gameFont,
                gameRules.BottomCenterStatusValue,
                bottomCenterValueShadowPosition, GameConstants.TEXT_SHADOW_COLOR, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 1);
            spriteBatch.DrawString(
                gameFont,
                gameRules.BottomCenterStatusHeader,
                bottomCenterHeaderPosition, Color.White, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 0);
            spriteBatch.DrawString(
                gameFont,
                gameRules.BottomCenterStatusValue,
                bottomCenterValuePosition, Color.White, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 0);

            // Bottom-right anchor, drawn the same way.
            spriteBatch.DrawString(
                gameFont,
                gameRules.BottomRightStatusHeader,
                bottomRightHeaderShadowPosition, GameConstants.TEXT_SHADOW_COLOR, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 1);
            spriteBatch.DrawString(
                gameFont,
                gameRules.BottomRightStatusValue,
                bottomRightValueShadowPosition, GameConstants.TEXT_SHADOW_COLOR, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 1);
            spriteBatch.DrawString(
                gameFont,
                gameRules.BottomRightStatusHeader,
                bottomRightHeaderPosition,
                Color.White, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 0);
            spriteBatch.DrawString(
                gameFont,
                gameRules.BottomRightStatusValue,
                bottomRightValuePosition,
                Color.White, 0, Vector2.Zero, fontScaleAmount, SpriteEffects.None, 0);

            // Ending the batch sorts all 24 strings by depth and draws them.
            spriteBatch.End();
        }
        #endregion
    }
}

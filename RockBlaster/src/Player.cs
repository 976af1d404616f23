using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;
using RockBlaster.Particles;

namespace RockBlaster
{
    /// <summary>
    /// Class for managing the player game object and its state.
    /// </summary>
    public class Player
    {
        private Vector3 thrustVector = Vector3.Zero;
        private GameObject playerGameObject;
        private IGameObjectEffect playerHyperspaceEffect;
        private float yawScalar;
        private float thrustScalar;
        private float thrustCumulativeScalar;
        private Cue playerEngineCue;
        private AudioCategory playerEngineCategory;
        private PlayerState playerState;
        private bool hyperspaceRelocationDone;
        private float timeUntilAppearence;
        private float playerInvulnerabilityTime;

        private IAudioManager audioManager;
        private IBoundsService boundsService;
        private IRandomNumberService randomNumberService;
        private IGameObjectRenderer gameObjectRenderer;
        private Projectile explosionProjectile;
        private Projectile hyperspaceProjectile;
        private Projectile engineProjectile;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="boundsService">Service for managing bounds checks.</param>
        /// <param name="randomNumberService">Service for generating random numbers.</param>
        /// <param name="gameObjectRenderer">Renderer to be used for rendering the asteroids.</param>
        /// <param name="audioManager">Manager for the playing sound effects.</param>
        /// <param name="playerGameObject">Player GameObject.</param>
        /// <param name="explosionProjectile">Explosion projectile for use when player dies.</param>
        /// <param name="hyperspaceProjectile">Hyperspace projectile for use when player goes into hyperspace.</param>
        /// <param name="engineProjectile">Engine thruster projectile for when player is thrusting.</param>
        public Player(
            IBoundsService boundsService,
            IRandomNumberService randomNumberService,
            IGameObjectRenderer gameObjectRenderer,
            IAudioManager audioManager,
            GameObject playerGameObject,
            Projectile explosionProjectile,
            Projectile hyperspaceProjectile,
            Projectile engineProjectile)
        {
            this.boundsService = boundsService;
            this.randomNumberService = randomNumberService;
            this.gameObjectRenderer = gameObjectRenderer;
            this.audioManager = audioManager;
            this.playerGameObject = playerGameObject;

            this.playerGameObject.Scale = GameConstants.PLAYER_SCALE_FACTOR;
            this.playerHyperspaceEffect = new FadeOutInGameObjectEffect(this.playerGameObject);
            this.playerEngineCue = null;
            this.playerEngineCategory = this.audioManager.GetCategory("PlayerEngine");

            this.explosionProjectile = explosionProjectile;
            this.hyperspaceProjectile = hyperspaceProjectile;
            this.engineProjectile = engineProjectile;
        }

        /// <summary>
        /// Gets the state of the player.
        /// </summary>
        public PlayerState PlayerState
        {
            get { return playerState; }
        }

        /// <summary>
        /// Resets the position of the player to the center and makes zero velocity.
        /// </summary>
        public void ResetPlayerPosition()
        {
            this.playerGameObject.ResetMovement();
        }

        /// <summary>
        /// Get the player game object.
        /// </summary>
        public GameObject PlayerGameObject
        {
            get { return playerGameObject; }
        }

        /// <summary>
        /// Sets the yaw scalar which indicates the amount to turn towards.
        /// </summary>
        public float YawScalar
        {
            set { yawScalar = value; }
        }

        /// <summary>
        /// Sets the thrust scalar which indicates the amount to thrust forward by.
        /// </summary>
        public float ThrustScalar
        {
            set { thrustScalar = value; }
        }

        /// <summary>
        /// Gets if the player is temporarily invulnerable (eg after respawning).
        /// </summary>
        public bool IsInvulnerable
        {
            get { return playerInvulnerabilityTime > 0.0f; }
        }

        /// <summary>
        /// Updates the player and world that the player is inside.
        /// </summary>
        /// <param name="gameTime">Time that has elapsed since the last call to Update().</param>
        public void Update(GameTime gameTime)
        {
            float elapsedGameTimeInSec;

            elapsedGameTimeInSec = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The player is still alive and hasn't shot into hyperspace.
            if (playerState == PlayerState.ALIVE)
            {
                UpdatePlayerYaw();

                float prevThrustScalar;

                prevThrustScalar = this.thrustScalar;
                // The raw stick value in thrustScalar is replaced by the per-frame thrust amount,
                // so the setter has to supply fresh input every frame.
                thrustScalar = this.CalculateThrustAmountForThrust(
                    this.thrustScalar,
                    elapsedGameTimeInSec);
                if (thrustScalar > 0.0f)
                {
                    // The thrust builds up across frames but is capped at FORWARD_THRUST (12).
                    // Releasing thrust resets it in DeceleratePlayerCraft.
                    this.thrustCumulativeScalar += this.thrustScalar;
                    if (this.thrustCumulativeScalar > GameConstants.FORWARD_THRUST)
                    {
                        this.thrustCumulativeScalar = GameConstants.FORWARD_THRUST;
                    }

                    thrustVector = MathUtilities.CalculateThrustVector(playerGameObject.Yaw, this.thrustCumulativeScalar);

                    // Add the thrust vector to the velocity to add to the momentum of the ship
                    playerGameObject.Velocity += thrustVector;
                    if (playerGameObject.Velocity.Length() > GameConstants.MAX_PLAYER_VELOCITY)
                    {
                        float velocityScalar;

                        // This rescales the velocity to exactly MAX_PLAYER_VELOCITY and keeps its
                        // direction. For example, a length of 120 gives a scalar of 0.75 and a
                        // result of 90.
                        velocityScalar =
                            GameConstants.MAX_PLAYER_VELOCITY / playerGameObject.Velocity.Length();
                        playerGameObject.Velocity *= velocityScalar;
                    }

                    // The engine trail starts from the previous location so it appears behind the
                    // ship.
                    this.engineProjectile.StartProjectile(playerGameObject.PreviousLocation);
                }
                else
                {
                    DeceleratePlayerCraft(elapsedGameTimeInSec);
                }

                // The engine cue is passed the raw input from before the curve, so the pitch
                // follows the stick and not the curved thrust.
                this.UpdatePlayerEngineAudio(prevThrustScalar);

                playerGameObject.Update();
                // Make sure the ship stays within the bounds of the playing field
                boundsService.CheckGameObjectIsWithinBoundsAndWrapIfNecessary(playerGameObject);

                if (this.playerInvulnerabilityTime > 0.0f)
                {
                    // Invulnerability counts down only while the ship is alive, not while dead or
                    // in hyperspace.
                    this.playerInvulnerabilityTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
            }
            else if (this.timeUntilAppearence > 0.0f)
            {
                // The timer is shared by death and hyperspace. Exit or respawn happens on the
                // first update after it reaches zero or below.
                this.timeUntilAppearence -= elapsedGameTimeInSec;
            }
            // Done with counting down time until reappearing from hyperspace jump
            else if (playerState == PlayerState.HYPERSPACE &&
                     this.timeUntilAppearence <= 0.0f)
            {
                ExitHyperspace();
            }
            // Done counting down wait to respawn.
            else if (playerState == PlayerState.DEAD && 
                     this.timeUntilAppearence <= 0.0f)
            {
                this.RespawnPlayer();
            }

            // While the hyperspace effect is active it owns the alpha, so the invulnerable and
            // alive alpha values are skipped.
            if (playerHyperspaceEffect.IsActive)
            {
                playerHyperspaceEffect.Update(gameTime);

                // Once the ship gets to alpha = 0.0f it needs to be moved to a random location quickly then the timeUntilAppearence
                // will count down and once it is done counting down the player will reappear at the new random location.
                if (!this.hyperspaceRelocationDone && playerGameObject.Alpha == 0.0f)
                {
                    RelocatePlayerToRandomLocation();
                    this.hyperspaceRelocationDone = true;
                    this.hyperspaceProjectile.StartProjectile(playerGameObject.Location);
                }
            }
            else if (this.IsInvulnerable)
            {
                playerGameObject.Alpha = 0.5f;
            }
            else if (playerState == PlayerState.ALIVE)
            {
                playerGameObject.Alpha = 1.0f;
            }

            // This is applied last so it overrides every alpha set above.
            if (playerState == PlayerState.DEAD)
            {
                playerGameObject.Alpha = 0.0f;
            }

        }

        /// <summary>
        /// Updates the yaw of the player.
        /// </summary>
        private void UpdatePlayerYaw()
        {
            if (yawScalar == 0f)
            {
                // Prevent player ship from spinning forever
                // Without constant input.
                playerGameObject.DeltaYaw *= 0.9166667f;
            }
            else
            {
                float normalisedYawScalar;

                // Each update adds up to 405/480 ≈ 0.84 of turn rate. The rate is then clamped to
                // ±405/60 = ±6.75, which is reached after about 8 updates at full input.
                normalisedYawScalar = FormulaHelpers.NormaliseRotationInput(yawScalar);

                // Rotate player ship smoothly by adding to its delta yaw
                // And then simulate inertia by reducing its delta yaw
                playerGameObject.DeltaYaw +=
                    (normalisedYawScalar
                        * GameConstants.ROTATION_ANGLE / 480f);

                if (playerGameObject.DeltaYaw <=
                    -(GameConstants.ROTATION_ANGLE / 60f))
                {
                    playerGameObject.DeltaYaw =
                        -(GameConstants.ROTATION_ANGLE / 60f);
                }
                else if (playerGameObject.DeltaYaw >=
                         GameConstants.ROTATION_ANGLE / 60f)
                {
                    playerGameObject.DeltaYaw =
                        GameConstants.ROTATION_ANGLE / 60f;
                }
            }
        }

        /// <summary>
        /// Calculate the amount of thrust based on the curve.
        /// </summary>
        /// <param name="thrustInput">The linear input value.</param>
        /// <param name="timeDelta">The time delta between the last time this was called.</param>
        /// <returns>The amount of thrust that the player accelerates.</returns>
        private float CalculateThrustAmountForThrust(float thrustInput, float timeDelta)
        {
            float retVal;

            // A power of 2.9 keeps small inputs gentle. At 60 updates per second, input 0.5 gives
            // about 0.134 × (1/60) × 12 ≈ 0.027, and full input gives 0.2.
            retVal = (float)Math.Pow(thrustInput, 2.9);
            retVal *= timeDelta;
            retVal *= GameConstants.FORWARD_THRUST;

            return retVal;
        }

        /// <summary>
        /// Updates the player engine audio for the thrust amount.
        /// </summary>
        /// <param name="thrustScalar">Power of the thrust scalar being fed in. Where 1 is the max thrust.</param>
        private void UpdatePlayerEngineAudio(float thrustScalar)
        {
            // we need to start a fresh audio cue as pitch is not updating using our current approach
            if ((playerEngineCue == null) || (playerEngineCue.IsStopped) || playerEngineCue.IsStopping)
            {
                playerEngineCue = this.audioManager.GetCue("playerthrust");
                playerEngineCue.Play();
            }
            else if (playerEngineCue.IsPaused)
            {
                playerEngineCue.Resume();
            }

            // The cue variable is scaled 0–100 from an input of 0–1.
            playerEngineCue.SetVariable("PlayerSpeed", thrustScalar * 100);
        }

        /// <summary>
        /// Draws the player.
        /// </summary>
        /// <param name="gameTime">Time that has elapsed since the last call to Update().</param>
        public void Draw(GameTime gameTime)
        {
            // A dead ship is not drawn at all, while a ship in hyperspace is still drawn with its
            // faded alpha.
            if (playerState != PlayerState.DEAD)
            {
                gameObjectRenderer.Render(gameTime, playerGameObject);
            }
        }

        /// <summary>
        /// Kills the player.
        /// </summary>
        public void KillPlayer()
        {
            // Only a living ship can die. A hit during hyperspace or while already dead is
            // ignored.
            if (playerState == PlayerState.ALIVE)
            {
                playerState = PlayerState.DEAD;
                this.timeUntilAppearence = GameConstants.PLAYER_RESPAWN_TIME;

                this.audioManager.PlaySound("playerexplosion");

                // stop player engine audio
                playerEngineCue.Stop(AudioStopOptions.Immediate);

                // The stopped cue is replaced right away by a new one playing at zero speed.
                this.UpdatePlayerEngineAudio(0.0f);

                this.explosionProjectile.StartProjectile(playerGameObject.Location);
            }
        }

        /// <summary>
        /// Puts the player into a hyperspace jump.
        /// </summary>
        /// <param name="gameTime">The current game time.</param>
        public void EnterHyperspace(GameTime gameTime)
        {
            if (playerState == PlayerState.ALIVE)
            {
                // Like KillPlayer, this relies on playerEngineCue having been created by an
                // earlier Update.
                this.timeUntilAppearence = GameConstants.TIME_FOR_HYPERSPACE_JUMP;
                this.playerState = PlayerState.HYPERSPACE;
                this.hyperspaceRelocationDone = false;
                this.playerHyperspaceEffect.StartEffect(gameTime);
                this.audioManager.PlaySound("playerhyperspace");

                // stop player engine audio
                playerEngineCue.Stop(AudioStopOptions.Immediate);
            }
        }

        /// <summary>
        /// Kills the engine audio.
        /// </summary>
        public void KillEngine()
        {
            // engine is off and nothing should be playing
            this.thrustScalar = 0.0f;
            // The cue is refreshed at zero first so that Pause always acts on a cue that exists
            // and is playing.
            this.UpdatePlayerEngineAudio(0.0f);
            this.playerEngineCue.Pause();
        }

        /// <summary>
        /// Takes care of exiting the Hyperspace jump.
        /// </summary>
        private void ExitHyperspace()
        {
            // Thrust build-up is cleared but velocity is kept, so the ship comes out of the jump
            // with its old momentum.
            this.thrustCumulativeScalar = 0.0f;
            this.thrustVector = Vector3.Zero;

            this.playerHyperspaceEffect.StopEffect();
            this.playerState = PlayerState.ALIVE;
        }

        /// <summary>
        /// Respawns the player
        /// </summary>
        private void RespawnPlayer()
        {
            this.thrustCumulativeScalar = 0.0f;
            this.thrustVector = Vector3.Zero;

            // Unlike hyperspace, a respawn clears all motion and puts the ship at the origin
            // facing yaw 0.
            this.ResetPlayerVelocityPitchRollYaw();
            this.playerGameObject.Location = Vector3.Zero;
            this.playerGameObject.Yaw = 0.0f;
            // Half alpha marks invulnerability. Update keeps it at 0.5 while IsInvulnerable is
            // true.
            this.playerGameObject.Alpha = 0.5f;
            this.explosionProjectile.StopProjectile();

            this.playerState = PlayerState.ALIVE;
            this.playerInvulnerabilityTime = GameConstants.PLAYER_RESPAWN_INVULN_TIME;
        }

        /// <summary>
        /// Resets the player's Velocity, Pitch Roll and Yaw.
        /// </summary>
        private void ResetPlayerVelocityPitchRollYaw()
        {
            this.playerGameObject.Velocity = Vector3.Zero;
            this.playerGameObject.DeltaYaw = 0.0f;
            this.playerGameObject.DeltaPitch = 0.0f;
            this.playerGameObject.DeltaRoll = 0.0f;
        }

        /// <summary>
        /// Decelerates the player until the player coasts to a stop.
        /// </summary>
        /// <param name="timeDelta">The time delta since the last call.</param>
        private void DeceleratePlayerCraft(float timeDelta)
        {
            this.thrustCumulativeScalar = 0.0f;
            this.thrustVector = Vector3.Zero;
            Vector3 deceleratedVelocity = Vector3.Zero;

            // Apply sapping effect on thrust so ship "rolls" to a stop
            float thrustDecay = GameConstants.PLAYER_VELOCITY_DECAY * timeDelta;

            MathUtilities.RescaleVector(1.0f - thrustDecay, playerGameObject.Velocity, ref deceleratedVelocity);

            playerGameObject.Velocity = deceleratedVelocity;
        }

        /// <summary>
        /// Relocates the player to a random location within the play field.
        /// </summary>
        private void RelocatePlayerToRandomLocation()
        {
            this.playerGameObject.Location = new Vector3(
                this.randomNumberService.GetNextRandomNumber(10000) - 5000,
                this.randomNumberService.GetNextRandomNumber(6000) - 3000,
                0.0f);
        }
    }
}

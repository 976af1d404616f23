/*
 * Scores a survival mode in which the player cannot fire and earns points for staying alive while
 * asteroid waves arrive on a timer. Update counts the wave clock down. Every sixtieth call it adds
 * points scaled by the multiplier, and also by speed while thrusting, and grants a life each time
 * the score passes a threshold. When the clock runs out the game calls StartNewWave. It adds
 * asteroids, pays a wave bonus if the wave had no hyperspace jump and no death, extends the clock
 * and raises the multiplier. KillPlayer and PlayerHyperspaceJump set the flags that StartNewWave
 * reads and resets.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace RockBlaster.GameRules
{
    public class SurvivalGameRules : AbstractGameRules
    {
        private const int SCORE_PER_TICK = 25;
        private const int SCORE_PER_TICK_PLAYER_THRUST = 25;
        /// <summary>
        /// Points are awarded once per this many Update calls, so one tick is about a second if
        /// Update runs sixty times a second.
        /// </summary>
        private const int FRAMES_PER_SCORE_TICK = 60;
        /// <summary>
        /// Paid per completed level: finishing level 3 with no jump or death pays 3 * 300 = 900.
        /// </summary>
        private const int BASE_SCORE_BONUS_FOR_NO_JUMP = 300;
        /// <summary>
        /// StartNewWave stops raising the multiplier at this value.
        /// </summary>
        private const int MAX_MULTIPLIER = 9;
        private readonly TimeSpan TIME_BETWEEN_WAVES = new TimeSpan(0, 0, 30);
        private readonly TimeSpan TIME_WINDOW_FOR_ALARM = new TimeSpan(0, 0, 4);
        private readonly TimeSpan TIME_WINDOW_FOR_BONUS_MESSAGE = new TimeSpan(0, 0, 3);

        private TimeSpan timeRemainingInWave;
        private TimeSpan remainingTimeForBonusMessage;
        private int framesInCurrentTick;
        private int nextExtraLifeAmount;
        private bool extendedPlay;
        private bool displayBonusMessage;
        private bool hyperspaceUsed;
        private bool playerDied;

        public SurvivalGameRules(HighScoreTable highScoreTable, int startingLives, string gamerTag) :
            base(highScoreTable, gamerTag, startingLives)
        {
            this.timeRemainingInWave = TimeSpan.Zero;
            this.extendedPlay = false;
            // The score at which the next extra life is granted; it rises by the interval each
            // time one is granted.
            this.nextExtraLifeAmount = GameConstants.INTERVAL_FOR_EXTRA_LIFE;
            // Zero until the first StartNewWave raises it to 1, so ticks before the first wave add
            // no points.
            this.Multiplier = 0;
            this.displayBonusMessage = false;
            // Both flags start set so the first StartNewWave pays no bonus and instead clears
            // them, starting the first real wave clean.
            this.playerDied = true;
            this.hyperspaceUsed = true;
        }

        #region Properties and Read-Only Properties
        public override string Name
        {
            get { return GameConstants.SURVIVAL_MODE_NAME; }
        }

        public override string BackgroundTexture 
        {
            get { return @"Textures\PerfectStormOfTurbulentGases"; }
        }

        public override string TopCenterStatusHeader
        {
            get { return GameConstants.NEXT_WAVE_PREFIX; }
        }

        public override string TopCenterStatusValue
        {
            get { return this.TimeDisplay; }
        }

        public override string BottomCenterStatusHeader
        {
            get { return GameConstants.MULTIPLIER_PREFIX; }
        }

        public override string BottomCenterStatusValue
        {
            get { return this.MultiplierDisplay; }
        }        

        public override string SecondaryHighScoreValue
        {
            get { return this.LevelDisplay; }
        }

        public override bool IsGameOver
        {
            get { return this.Lives <= 0; }
        }

        public override bool IsAsteroidSpawnRequired
        {
            // The wave clock has run out, so a new wave of asteroids is due.
            get { return this.Time <= TimeSpan.Zero; }
        }

        public override bool IsExtendPlay
        {
            get { return this.extendedPlay; }
        }

        public override bool IsAlarmRequired
        {
            // The alarm holds through the last four seconds of the wave clock and stays on after
            // it reaches zero.
            get { return this.Time <= this.TIME_WINDOW_FOR_ALARM; }
        }

        public override bool IsPlayerFiringAllowed
        {
            get { return false; }
        }

        public override bool HasStatusMessage
        {
            // Level 1 has no completed wave to report, so no bonus message shows.
            get { return this.Level > 1 && this.displayBonusMessage; }
        }

        public override List<string> StatusMessages
        {
            get
            {
                // Reading the messages consumes the flag, so they show once. StartNewWave
                // therefore sets the flag only after filling the list through this getter.
                this.displayBonusMessage = false;
                return base.StatusMessages;
            }
        }
        
        private int LastCompletedLevel
        {
            get { return this.Level - 1; }
        }

        private float PlayerVelocityAsScalarAmount
        {
            // Speed as a fraction of the maximum player velocity, about 1 at top speed, used to
            // scale the thrust points.
            get { return this.Player.PlayerGameObject.Velocity.Length() / GameConstants.MAX_PLAYER_VELOCITY; }
        }

        private bool EarnSurvivalBonus
        {
            // True only if the current wave had neither a hyperspace jump nor a death.
            get { return !(this.hyperspaceUsed || this.playerDied); }
        }
        #endregion
        #region Game Rule Actions
        public override void PlayerHyperspaceJump(GameTime gameTime)
        {
            base.PlayerHyperspaceJump(gameTime);

            this.hyperspaceUsed = true;

            // If the jump leaves the score below zero, it is clamped back to zero.
            if (this.Score < 0) { this.Score = 0; }
        }

        public override void KillPlayer()
        {
            base.KillPlayer();
            this.Lives -= 1;
            // Death resets the multiplier to 1, and playerDied cancels this wave's bonus.
            this.Multiplier = 1;
            this.playerDied = true;
        }        

        public override void StartNewWave()
        {
            this.Level += 1;

            // The target count for the new level is 2 * (Level - 1) plus the starting count, less
            // the rocks still alive. At level 3 with 4 rocks left, that is 4 + starting - 4, so
            // just the starting count spawns.
            int asteroidsToSpawnThisWave = (2 * (this.Level - 1) + GameConstants.STARTING_NUMBER_ASTEROIDS) - this.AsteroidManager.AsteroidsRemaining;           
                        
            this.AsteroidManager.StartNewWave(asteroidsToSpawnThisWave);
            // After a paid bonus the flags are already clear and stay so, still tracking the next
            // wave.
            if (this.EarnSurvivalBonus)
            {
                this.StatusMessages.Clear();
                this.StatusMessages.Add(string.Format(GameRulesUIStrings.WaveComplete, LastCompletedLevel));                
                this.StatusMessages.Add(string.Format(GameRulesUIStrings.SurvivalWaveCompleteBonus, LastCompletedLevel, BASE_SCORE_BONUS_FOR_NO_JUMP, LastCompletedLevel * BASE_SCORE_BONUS_FOR_NO_JUMP));
                this.Score += LastCompletedLevel * BASE_SCORE_BONUS_FOR_NO_JUMP;

                this.displayBonusMessage = true;
            }
            else
            {
                // Clearing here starts tracking for the wave now beginning.
                this.hyperspaceUsed = false;
                this.playerDied = false;
                this.displayBonusMessage = false;
            }
            
            // Added rather than assigned, so any overrun below zero is taken from the next 30
            // seconds.
            this.Time += TIME_BETWEEN_WAVES;

            if (this.Multiplier < MAX_MULTIPLIER) { this.Multiplier += 1; }            
        }
        #endregion

        #region Update
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            this.Time -= gameTime.ElapsedGameTime;

            this.framesInCurrentTick++;

            // With Multiplier 3, a tick adds 25 * 3 = 75, and thrusting at half top speed adds
            // (int)(25 * 3 * 0.5) = 37 more.
            if (this.framesInCurrentTick == FRAMES_PER_SCORE_TICK)
            {
                if (this.Player.PlayerState != PlayerState.DEAD)
                {
                    this.Score += SCORE_PER_TICK * Multiplier;

                    if (this.Player.PlayerState == PlayerState.THRUST_ENGAGED)
                    {
                        this.Score += (int)(SCORE_PER_TICK_PLAYER_THRUST * Multiplier * this.PlayerVelocityAsScalarAmount);
                    }

                    // At most one life per tick, even if several thresholds were passed; the rest
                    // come on later ticks.
                    if (this.Score >= this.nextExtraLifeAmount)
                    {                        
                        this.Lives += 1;
                        this.nextExtraLifeAmount += GameConstants.INTERVAL_FOR_EXTRA_LIFE;
                        // Stays true until the next tick, marking the life just granted.
                        this.extendedPlay = true;
                    }
                    else
                    {
                        this.extendedPlay = false;
                    }
                }
                else
                {
                    // No points while the player is dead, but the tick counter still resets.
                    this.extendedPlay = false;
                }
                this.framesInCurrentTick = 0;
            }                      

            if (this.remainingTimeForBonusMessage > TimeSpan.Zero)
            {
                this.remainingTimeForBonusMessage -= gameTime.ElapsedGameTime;
            }
        }
        #endregion
    }
}

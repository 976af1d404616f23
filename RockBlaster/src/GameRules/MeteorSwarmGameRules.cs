/*
 * Runs a timed-wave mode. Each wave gets a countdown, and clearing every asteroid before it runs
 * out earns 150 points per remaining second. A level-scaled bonus is added if the player ends the
 * wave at exactly its starting location without dying or jumping. KillAsteroid detects the cleared
 * wave and queues the bonus messages, Update counts down either a short rest window or the wave
 * clock, and StartNewWave banks the bonuses, raises the level and resets both clocks. Lives drop
 * on each death, and an extra life comes each time the score passes the next threshold.
 */
using System;
using Microsoft.Xna.Framework;
using XELibrary;

namespace RockBlaster.GameRules
{
    class MeteorSwarmGameRules : AbstractGameRules
    {
        private const int POINTS_PER_SECOND_BONUS = 150;
        private const int DEATH_BLOSSOM_BONUS = 500;

        readonly TimeSpan TIME_BETWEEN_ASTEROID_SPAWN = new TimeSpan(0, 0, 30);
        readonly TimeSpan TIME_WINDOW_FOR_ALARM = new TimeSpan(0, 0, 4);
        readonly TimeSpan TIME_WINDOW_FOR_BONUS_MESSAGE = new TimeSpan(0, 0, 3);

        /// <summary>
        /// Counts down the rest window after a wave is cleared; while it is positive, the wave
        /// clock is paused.
        /// </summary>
        private TimeSpan breakTimeUntilNextWave;

        /// <summary>
        /// Score threshold for the next extra life; it is raised by one interval each time it is
        /// passed.
        /// </summary>
        private int nextExtraLifeAmount;

        /// <summary>
        /// True only on the Update in which an extra life was awarded.
        /// </summary>
        private bool extendedPlay;
        private bool showBonusMessage;
        private bool playerDiedOrJumped;
        private bool addDeathBlossomBonus;

        private Vector3 playerStartLocation;

        public MeteorSwarmGameRules(HighScoreTable highScoreTable, int startingLives, string gamerTag)
            : base(highScoreTable, gamerTag, startingLives)
        {
            Time = TimeSpan.Zero;
            // Starts at the full 3-second window; Time starts at zero, so IsAsteroidSpawnRequired
            // is already true before any wave.
            breakTimeUntilNextWave = TIME_WINDOW_FOR_BONUS_MESSAGE;
            BonusTimeInSeconds = 0;
            extendedPlay = false;
            nextExtraLifeAmount = GameConstants.INTERVAL_FOR_EXTRA_LIFE;
            addDeathBlossomBonus = false;
            playerDiedOrJumped = false;
        }

        public override string Name
        {
            get { return GameConstants.METEOR_SWARM_MODE_NAME; }
        }

        public override string BackgroundTexture
        {
            get { return "Textures\\HelixNebula"; }
        }

        public override string TopCenterStatusHeader
        {
            get { return GameConstants.NEXT_WAVE_PREFIX; }
        }

        public override string TopCenterStatusValue
        {
            get { return TimeDisplay; }
        }

        public override string SecondaryHighScoreValue
        {
            get { return LevelDisplay; }
        }

        public override bool IsGameOver
        {
            get { return Lives <= 0; }
        }

        public override bool IsAsteroidSpawnRequired
        {
            // True once the wave clock runs out, or once the rest window after a cleared wave has
            // fully counted down.
            get { return Time <= TimeSpan.Zero || BetweenWaveRestTimeExpired; }
        }

        public override bool IsExtendPlay
        {
            get { return extendedPlay; }
        }

        public override bool IsAlarmRequired
        {
            get { return Time <= TIME_WINDOW_FOR_ALARM || BetweenWaveRestTimeActive; }
        }

        public override bool HasStatusMessage
        {
            get { return showBonusMessage; }
        }

        public override System.Collections.Generic.List<string> StatusMessages
        {
            get
            {
                // Reading the messages clears the flag, so HasStatusMessage turns true once per
                // cleared wave. KillAsteroid reads this property itself, which is why it sets the
                // flag only after adding its messages.
                showBonusMessage = false;
                return base.StatusMessages;
            }
        }

        public override bool HitpointsEnabled
        {
            get { return true; }
        }

        public override void KillPlayer()
        {
            base.KillPlayer();
            Lives--;
            playerDiedOrJumped = true;
        }

        public override void PlayerHyperspaceJump(GameTime gameTime)
        {
            base.PlayerHyperspaceJump(gameTime);
            playerDiedOrJumped = true;
        }

        public override void KillAsteroid(AsteroidSize asteroidSize)
        {
            base.KillAsteroid(asteroidSize);

            // Reached when this kill removes the last asteroid; the bonus shown uses the time left
            // at this moment.
            if (this.AsteroidManager.AsteroidsRemaining == 0)
            {
                StatusMessages.Clear();
                StatusMessages.Add(
                    String.Format(GameRulesUIStrings.WaveComplete, this.Level));
                StatusMessages.Add(
                    String.Format(GameRulesUIStrings.MeteorSwarmTimeBonus,
                        Time.TotalSeconds,
                        POINTS_PER_SECOND_BONUS,
                        ScoreForRemainingTime));

                if (EarnedDeathBlossomBonus)
                {
                    // Recorded now because the player may still move during the rest window;
                    // StartNewWave adds the bonus from this flag instead of checking the position
                    // again.
                    addDeathBlossomBonus = true;

                    StatusMessages.Add(
                        String.Format(GameRulesUIStrings.MeteorSwarmDeathBlossomBonus,
                            this.Level,
                            DEATH_BLOSSOM_BONUS,
                            ScoreForDeathBlossom));
                }

                showBonusMessage = true;
            }
        }

        public override void StartNewWave()
        {
            // Bonuses are added only if the wave clock still had time left; otherwise
            // ScoreForRemainingTime would be zero or negative.
            if (Time > TimeSpan.Zero)
            {
                Score += ScoreForRemainingTime;

                // Add the death blossom bonus if it was earned this round.
                if (addDeathBlossomBonus)
                {
                    Score += ScoreForDeathBlossom;
                }
            }

            this.Level++;

            // Reset the asteroid time clock and bonus message clock.
            Time = TimeForCurrentWave();
            breakTimeUntilNextWave = TIME_WINDOW_FOR_BONUS_MESSAGE;

            // Notify the asteroid manager that a new round has started.
            this.AsteroidManager.StartNewWave(
                (2 * (Level - 1)) + GameConstants.STARTING_NUMBER_ASTEROIDS);

            // Remember the player's starting location as a reference for death-blossom bonus.
            playerStartLocation = this.Player.PlayerGameObject.Location;
            playerDiedOrJumped = false;

            // Reset each time a new round starts.
            addDeathBlossomBonus = false;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Allow bonus message to display for a few seconds at end of wave.
            if (this.AsteroidManager.AsteroidsRemaining == 0 && breakTimeUntilNextWave > TimeSpan.Zero)
            {
                breakTimeUntilNextWave -= gameTime.ElapsedGameTime;
            }
            else
            {
                Time -= gameTime.ElapsedGameTime;
            }

            // At most one life per call: a score that jumps by two intervals earns its second life
            // on the next Update.
            if (Score >= nextExtraLifeAmount)
            {
                Lives++;
                nextExtraLifeAmount += GameConstants.INTERVAL_FOR_EXTRA_LIFE;
                extendedPlay = true;
            }
            else
            {
                extendedPlay = false;
            }
        }

        private int ScoreForRemainingTime
        { 
            // Truncated to whole points, e.g. 12.5 seconds left gives 1875; negative time gives a
            // negative value.
            get { return (int)(Time.TotalSeconds * POINTS_PER_SECOND_BONUS); }
        }

        private int BonusTimeInSeconds { get; set; }

        private bool BetweenWaveRestTimeExpired
        {
            get { return this.AsteroidManager.AsteroidsRemaining <= 0 && breakTimeUntilNextWave <= TimeSpan.Zero; }
        }

        private bool BetweenWaveRestTimeActive
        {
            get { return this.AsteroidManager.AsteroidsRemaining <= 0 && breakTimeUntilNextWave > TimeSpan.Zero; }
        }

        private bool EarnedDeathBlossomBonus
        {
            get
            {
                // Requires exactly the same Vector3 as at wave start, so any net movement, however
                // small, loses the bonus.
                return
                    playerStartLocation.Equals(this.Player.PlayerGameObject.Location)
                    && !playerDiedOrJumped;
            }
        }

        private int ScoreForDeathBlossom
        {
            // e.g. level 4 gives 2000 points.
            get { return Level * DEATH_BLOSSOM_BONUS; }
        }

        /// <summary>
        /// Take the starting allocated time and add extra, which grows as the levels increase.
        /// </summary>
        /// <returns>Starting time for this wave.</returns>
        private TimeSpan TimeForCurrentWave()
        {
            // Start adding bonus time from wave 2.
            BonusTimeInSeconds = Level > 1 ? (Level - 1) * 5 : 0;
            
            // Always start with 30 seconds then add extra bonus.
            int newWaveTime = TIME_BETWEEN_ASTEROID_SPAWN.Seconds + BonusTimeInSeconds;
            
            return new TimeSpan(0, 0, newWaveTime);
        }
    }
}

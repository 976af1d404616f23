using System;
using Microsoft.Xna.Framework;

namespace RockBlaster.GameRules
{
    /// <summary>
    /// Classic rules: one shot kills any rock, a wave of large rocks must be cleared to go up a
    /// level, and extra lives are earned by points.
    /// </summary>
    public class ClassicGameRules : AbstractGameRules
    {
        private float timeUntilNextWave;
        private int nextExtraLifeAmount;
        private bool extendedPlay;

        public ClassicGameRules(HighScoreTable highScoreTable, int startingLives, string gamerTag)
            : base(highScoreTable, gamerTag, startingLives)
        {
            this.timeUntilNextWave = 0.0f;
            this.nextExtraLifeAmount = GameConstants.INTERVAL_FOR_EXTRA_LIFE;
            this.extendedPlay = false;
        }

        #region Properties
        public override string Name
        {
            get { return GameConstants.CLASSIC_MODE_NAME; }
        }

        public override string BackgroundTexture
        {
            get { return "Textures\\PIA11735_AsteroidBitesTheDust"; }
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
            // The next level starts once the field is clear and the pause between waves is over.
            get { return this.AsteroidManager.AsteroidsRemaining == 0 && this.timeUntilNextWave <= 0.0f; }
        }

        public override bool IsExtendPlay
        {
            get { return this.extendedPlay; }
        }

        public override bool IsAlarmRequired
        {
            get { return false; }
        }
        #endregion

        #region Game Rule Actions
        public override void KillPlayer()
        {
            base.KillPlayer();
            this.Lives -= 1;
        }

        public override void StartNewWave()
        {
            this.Level += 1;
            this.timeUntilNextWave = GameConstants.DELAY_BETWEEN_WAVES;

            // Every level starts with large rocks only, two more than the level before.
            this.AsteroidManager.StartNewWave(
                (2 * (this.Level - 1)) + GameConstants.STARTING_NUMBER_ASTEROIDS, AsteroidSize.LARGE);
        }
        #endregion

        #region Update
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            if (this.AsteroidManager.AsteroidsRemaining == 0)
            {
                this.timeUntilNextWave -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            // One extra life per frame at most, as in the other modes.
            if (this.Score >= this.nextExtraLifeAmount)
            {
                this.Lives += 1;
                this.nextExtraLifeAmount += GameConstants.INTERVAL_FOR_EXTRA_LIFE;
                this.extendedPlay = true;
            }
            else
            {
                this.extendedPlay = false;
            }
        }
        #endregion
    }
}

#region File Description

///<summary>
/// Abstract base class for implementation of IGameRules. Calculates the display strings for the different values like score and time.
///</summary>

#endregion
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using ThraeX.Input;

namespace RockBlaster.GameRules
{
    /// <summary>
    /// Base for the rule sets; every value setter also rebuilds its zero-padded display string, so
    /// setters must be used instead of the backing fields or the labels go stale.
    /// </summary>
    public abstract class AbstractGameRules : IGameRules
    {
        private TimeSpan time;
        private int lives;
        private int score;
        private int level;
        private int multiplier;
        private int nextTargetScoreIndex;
        private int nextTargetHighScore;

        #region IGameRules Properties to be implemented by derived classes
        /// <summary>
        /// Gets a fixed string containing the name of the game mode.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// For non-default textures this must return the name of the texture in the Textures folder minus extension to show as background in GameScreen.
        /// </summary>
        /// <remarks>
        /// If the game mode does not override the background texture, return null and the game's default "starscape" background will be drawn.
        /// </remarks>
        public abstract string BackgroundTexture { get; }

        /// <summary>
        /// Gets a fixed string containing the text to display with the highscore value.
        /// </summary>
        public abstract string SecondaryHighScoreValue { get; }

        /// <summary>
        /// The gameplay has finished.
        /// </summary>
        /// <remarks>
        /// Used by the GameScreen to know whether the game should complete. Typically derived classes returns true if the Lives display has reached 0.
        /// </remarks>
        public abstract bool IsGameOver { get; }

        /// <summary>
        /// The gameplay is now in extended play because the level achieved the game's maximum level.
        /// </summary>
        /// <remarks>
        /// This method is called when <see cref="AbstractGameRules.IsGameOver"/> returns true and can return true if the player has achieved the maximum level for the game.
        /// When this method returns true the game must end in a different way to the normal game over, for example it could display a "You win" message if the user has won and finish the game, whereas
        /// a normal game over might just finish after the normal game play finishes.
        /// </remarks>
        public abstract bool IsExtendPlay { get; }

        /// <summary>
        /// If the game mode requires that new waves of asteroids are spawned during game play return true
        /// </summary>
        public abstract bool IsAsteroidSpawnRequired { get; }

        /// <summary>
        /// If the game mode requires that an alarm is shown to indicate danger, return true.
        /// </summary>
        /// <remarks>
        /// This property is not used for calculations in the base class - it is required for derived classes which implement an alarm type, typically as an overlay or footer area.
        /// This flag can then be checked by the process that manages alarm effects to determine if an alarm is needed when <see cref="AbstractGameRules.Update"/> is called.
        /// </remarks>
        public abstract bool IsAlarmRequired { get; }

        /// <summary>
        /// Starts a new wave of game play.
        /// </summary>
        public abstract void StartNewWave();
        #endregion

        public AbstractGameRules(HighScoreTable table, string gamerTag, int startingLives)
        {
            // Set before NextTargetScoreIndex so the Score setter, run in between, cannot mark a
            // new high score against an unset target of zero.
            this.NextTargetHighScore = int.MaxValue;
            
            this.Lives = startingLives;
            this.Time = TimeSpan.Zero;
            this.Score = 0;
            this.Level = 0;
            this.GamerTag = gamerTag;
            this.HighScoreTable = table;
            // Start from the lowest table entry; the index setter clamps it and loads that entry's
            // score and name as the first target to beat.
            this.NextTargetScoreIndex = HighScoreTable.HighScores.Length - 1;
            this.UpdateLabelPositions = true;
            this.StatusMessages = new List<string>();
        }

        
        #region IGameRules properties
        public TimeSpan Time
        {
            get
            {
                return this.time;
            }
            protected set
            {
                this.time = value;
                // Four integer digits, e.g. 83.6 seconds shows as "0084" because the format rounds
                // the fraction.
                this.TimeDisplay = String.Format("{0:0000}", this.time.TotalSeconds);
            }
        }

        public int Lives
        {
            get
            {
                return this.lives;
            }
            protected set
            {
                this.lives = value;
                this.LivesDisplay = String.Format("{0:00}", this.lives);
            }
        }

        public int Score
        {
            get
            {
                return this.score;
            }
            protected set
            {
                this.score = value;
                // Six digits, e.g. 1250 shows as "001250"; larger scores just grow wider.
                this.ScoreDisplay = String.Format("{0:000000}", this.score);
               
                // Crossing the current target lifts the target to the entry just above the score's
                // new table position; the top entry stays the target once it is passed.
                if (this.score >= this.NextTargetHighScore)
                {
                    if( !this.NewHighScore )
                    {
                        this.NewHighScore = true;
                    }

                    // Position minus one picks the next better entry; the index setter clamps
                    // below zero to the first entry.
                    this.NextTargetScoreIndex = HighScoreTable.GetPositionOfNewScoreOnTable(this.score) - 1;
                    this.NextTargetHighScore = HighScoreTable.HighScores[this.NextTargetScoreIndex].Score;
                }
            }
        }

        public int Level
        {
            get
            {
                return this.level;
            }
            protected set
            {
                this.level = value;
                this.LevelDisplay = String.Format("{0:00}", this.level);
            }
        }

        public int Multiplier
        {
            get
            {
                return this.multiplier;
            }
            protected set
            {
                this.multiplier = value;
                // Two digits and an "x", e.g. 3 shows as "03x".
                this.MultiplierDisplay = String.Format("{0:00}x", this.multiplier);
            }
        }

        public string TimeDisplay { get; protected set; }

        public string LivesDisplay { get; protected set; }

        public string ScoreDisplay { get; protected set; }

        public string LevelDisplay { get; protected set; }

        public string MultiplierDisplay { get; protected set; }

        public virtual Player Player { protected get; set; }

        public virtual AsteroidManager AsteroidManager { protected get; set; }

        public bool NewHighScore { get; protected set; }

        protected int NextTargetHighScore
        {
            get
            {
                return this.nextTargetHighScore;
            }
            set
            {
                this.nextTargetHighScore = value;
                this.NextTargetHighScoreValueDisplay = String.Format("{0:000000}", this.nextTargetHighScore);
            }
        }

        protected string NextTargetHighScoreValueDisplay { get; set; }

        protected string NextTargetHighScoreName { get; set; }

        public bool UpdateLabelPositions { get; protected set;}

        #endregion IGameRules properties

        #region IGameRules methods
        public virtual void KillAsteroid(AsteroidSize asteroidSize)
        {
            switch (asteroidSize)
            {
                case AsteroidSize.LARGE:
                    this.Score += GameConstants.LARGE_ASTEROID_SCORE;
                    break;
                case AsteroidSize.MEDIUM:
                    this.Score += GameConstants.MEDIUM_ASTEROID_SCORE;
                    break;
                case AsteroidSize.SMALL:
                    this.Score += GameConstants.SMALL_ASTEROID_SCORE;
                    break;
                default:
                    // Only the three known sizes score; any other value is a caller error.
                    throw new ArgumentException("asteroid.AsteroidSize should be a valid value of Rockblaster.AsteroidSize");
            }
        }


        public virtual void PlayerHyperspaceJump(GameTime gameTime)
        {
            this.Player.EnterHyperspace(gameTime);
        }

        public virtual void KillPlayer()
        {
            this.Player.KillPlayer();
        }

        public virtual bool IsPlayerFiringAllowed { get { return true; } }

        public virtual bool HitpointsEnabled { get { return false; } }

        public virtual bool HintsEnabled { get { return true; } }


        public virtual bool HasPopupMessage { get { return false; } }

        public virtual string PopupMessage { get; protected set; }

        public virtual bool HasStatusMessage { get { return false; } }

        public virtual List<string> StatusMessages { get; private set; }
        
        #endregion IGameRules methods
        
        #region Protected and Private Methods and Properties

        protected string GamerTag { get; private set; }

        protected HighScoreTable HighScoreTable { get; private set; }

        #endregion Protected Methods and Properties

        #region Private Methods and Properties

        private int NextTargetScoreIndex
        {
            get
            {
                return this.nextTargetScoreIndex;
            }
            set
            {
                this.nextTargetScoreIndex = value;
                
                // Clamp to the table range so the lookups below never index outside HighScores.
                if (this.nextTargetScoreIndex < 0)
                {
                    this.nextTargetScoreIndex = 0;
                }

                if (this.nextTargetScoreIndex >= this.HighScoreTable.NumberOfScores)
                {
                    this.nextTargetScoreIndex = this.HighScoreTable.NumberOfScores -1;
                }
                
                this.NextTargetHighScore = this.HighScoreTable.HighScores[this.nextTargetScoreIndex].Score;
                this.NextTargetHighScoreName = this.HighScoreTable.HighScores[this.nextTargetScoreIndex].Name;
                // A new target name or value can change label widths, so the screen is told to lay
                // them out again.
                this.UpdateLabelPositions = true;


            }
        }
        #endregion Private properties
        
        #region Virtual properties to allow derived classes to override the values displayed
       
        //Note these properties in the base class always display the score, lives and level, but a derived class
        //may wish to modify these values to display something else (such as this.Hitpoints) without losing the
        //ScoreDisplay etc.
        

        public virtual string TopLeftStatusHeader { get { return this.GamerTag.Length > 0 ? this.GamerTag : GameConstants.SCORE_PREFIX; } }

        /// <summary>
        /// Derived rules may override these headers and values to show other data, such as hit
        /// points, while the display strings stay intact.
        /// </summary>
        public virtual string TopLeftStatusValue { get { return this.ScoreDisplay; } }
       
        public virtual string TopRightStatusHeader { get { return  this.NextTargetHighScoreName; } }

        public virtual string TopRightStatusValue { get { return this.NextTargetHighScoreValueDisplay; } }



        public virtual string TopCenterStatusHeader { get { return ""; } }

        public virtual string TopCenterStatusValue { get { return ""; } }



        public virtual string BottomLeftStatusHeader { get { return GameConstants.LIVES_PREFIX; } }

        public virtual string BottomLeftStatusValue { get { return this.LivesDisplay; } }



        public virtual string BottomCenterStatusHeader { get { return ""; } }

        public virtual string BottomCenterStatusValue { get { return ""; } }


        public virtual string BottomRightStatusHeader { get { return GameConstants.LEVEL_PREFIX; } }

        public virtual string BottomRightStatusValue { get { return this.LevelDisplay; } }
        #endregion Virtual properties

        /// <summary>
        /// Clears the relayout flag once per frame; derived overrides should call this after
        /// reading it.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            this.UpdateLabelPositions = false;
        }
    }
}

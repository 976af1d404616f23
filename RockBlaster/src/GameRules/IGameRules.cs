using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace RockBlaster.GameRules
{
    /// <summary>
    /// Defines the public interface for a device that holds all of the games rules.
    /// </summary>
    interface IGameRules
    {
        /// <summary>
        /// Game mode description text
        /// </summary>
        string Name { get; }


        /// <summary>
        /// Texture to use for the game background.
        /// </summary>
        string BackgroundTexture { get; }

        /// <summary>
        /// The player object.
        /// </summary>
        Player Player { set; }

        /// <summary>
        /// The object that controls the asteroids.
        /// </summary>
        AsteroidManager AsteroidManager { set; }


        /// <summary>
        /// Time elapsed during play (as calculated by game rules)
        /// </summary>
        TimeSpan Time { get; }

        /// <summary>
        /// Number of lives remaining.
        /// </summary>
        int Lives { get; }

        /// <summary>
        /// The players total score.
        /// </summary>
        int Score { get; }

        /// <summary>
        /// Current level of play - this increments during the game, and completes when you win
        /// </summary>
        int Level { get; }

        /// <summary>
        /// Player multiplier - use this to score more points per shot (consecutive hits)
        /// </summary>
        int Multiplier { get; }


        /// <summary>
        /// Time properly formatted as a string for display.
        /// </summary>
        string TimeDisplay { get; }
        
        /// <summary>
        /// Lives properly formatted as a string for display.
        /// </summary>
        string LivesDisplay { get; }
        
        /// <summary>
        /// The score properly formatted as a string for display.
        /// </summary>
        string ScoreDisplay { get; }
        
        /// <summary>
        /// Level properly formatted as a string for display.
        /// </summary>
        string LevelDisplay { get; }
        
        /// <summary>
        /// Multiplier properly formatted as a string for display.
        /// </summary>
        string MultiplierDisplay { get; }


        /// <summary>
        /// Turns on a hint message that is displayed when the game is being played.
        /// </summary>
        string PopupMessage { get; }


        /// <summary>
        /// Top Left status description
        /// </summary>
        string TopLeftStatusHeader { get; }

        /// <summary>
        /// Top Left status value
        /// </summary>
        string TopLeftStatusValue { get; }

        /// <summary>
        /// Top Center status description
        /// </summary>
        string TopCenterStatusHeader { get; }

        /// <summary>
        /// Top Center status value
        /// </summary>
        string TopCenterStatusValue { get; }

        /// <summary>
        /// Top Right status description
        /// </summary>
        string TopRightStatusHeader { get; }

        /// <summary>
        /// Top Right status value
        /// </summary>
        string TopRightStatusValue { get; }

        /// <summary>
        /// Bottom Left status description
        /// </summary>
        string BottomLeftStatusHeader { get; }

        /// <summary>
        /// Bottom Left status value
        /// </summary>
        string BottomLeftStatusValue { get; }

        /// <summary>
        /// Bottom Center status description
        /// </summary>
        string BottomCenterStatusHeader { get; }

        /// <summary>
        /// Bottom Center status value
        /// </summary>
        string BottomCenterStatusValue { get; }

        /// <summary>
        /// Bottom right status description
        /// </summary>
        string BottomRightStatusHeader { get; }

        /// <summary>
        /// Bottom right status value
        /// </summary>
        string BottomRightStatusValue { get; }

        /// <summary>
        /// Secondary high score for this play.
        /// </summary>
        string SecondaryHighScoreValue { get; }


        /// <summary>
        /// Indicates the labels need to move somewhere else.
        /// </summary>
        bool UpdateLabelPositions { get; }


        /// <summary>
        /// Turns on hints (visual alerts).
        /// </summary>
        bool HintsEnabled { get; }
        
        /// <summary>
        /// Toggles on player firing status (allowed or not allowed)
        /// </summary>
        bool IsPlayerFiringAllowed { get; }

        /// <summary>
        /// Reports game over status of current game.  If true, exits play to ask name
        /// for high score, or to reveal total score for play
        /// </summary>
        bool IsGameOver { get; }

        /// <summary>
        /// Determines whether or not to actually spawn more asteroids
        /// </summary>
        bool IsAsteroidSpawnRequired { get; }

        /// <summary>
        /// Returns true if play should continue in case of extra ship earned
        /// </summary>
        bool IsExtendPlay { get; }
        
        /// <summary>
        /// Returns true if an alarm sound is required.
        /// </summary>
        bool IsAlarmRequired { get; }


        /// <summary>
        /// Returns true if a popup message is available
        /// </summary>
        bool HasPopupMessage { get; }
        
        /// <summary>
        /// Identifies whether hitpoints are shown.
        /// </summary>
        bool HitpointsEnabled { get; }

        /// <summary>
        /// Returns true if the top score is surpassed during play
        /// </summary>
        bool NewHighScore { get; }

        
        /// <summary>
        /// Identifies whether a generic status message is available to display.
        /// </summary>
        bool HasStatusMessage { get; }

        /// <summary>
        /// Scrolling status message for the game.
        /// </summary>
        List<string> StatusMessages { get; }


        /// <summary>
        /// Informs the game that the player has jumped into hyperspace.
        /// </summary>
        void PlayerHyperspaceJump(GameTime gameTime);

        /// <summary>
        /// Informs the game that the player has been killed.
        /// </summary>
        void KillPlayer();

        /// <summary>
        /// Informs the game that the player has killed an asteroid.
        /// </summary>
        /// <param name="asteroidSize">The size of the asteroid that just died.</param>
        void KillAsteroid(AsteroidSize asteroidSize);

        /// <summary>
        /// Updates the game (based on time).
        /// </summary>
        /// <param name="gameTime">The XNA gameTime object.</param>
        void Update(GameTime gameTime);

        /// <summary>
        /// The players just advanced to the next level - for our purposes we start a new wave of enemies
        /// </summary>
        void StartNewWave();
    }
}

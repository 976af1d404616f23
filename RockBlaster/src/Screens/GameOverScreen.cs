/*
 * Shows the game-over text growing from small to large, then hands off to the menu screens. Update
 * accumulates elapsed time and recomputes the text's scale and centred position until the fade-out
 * time passes. It then sets up or rebuilds the high-score tables if needed, plays the game-over
 * sound and loads the menu screens, adding the name-entry screen only when the last game's score
 * qualifies for its mode's table. Draw fades the text with the screen's transition alpha.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using XELibrary;
using XELibrary.ScreenManager;
using RockBlaster.GameRules;
using ThraeX.Input;
using ThraeX.Storage;

namespace RockBlaster.Screens
{
    /// <summary>
    /// The game over screen is displayed when a game has ended.
    /// </summary>
    class GameOverScreen : GameScreen
    {
        private Color gameOverMessageColour;
        private IHighScoreService highScoreService;
        private IAudioManager audioManager;
        private IStorageService storageService;
        private Rectangle titleSafeArea;
        private IGameRules lastGameRules;
        private HighScoreTable highScores;
        /// <summary>
        /// Seconds spent growing the message; compared against GAME_OVER_FADE_OUT_TIME to decide
        /// when to hand off.
        /// </summary>
        private float gameOverTimeout;
        private float gameOverStringScale;
        private Vector2 gameOverStringPosition;

        public GameOverScreen(IGameRules gameRules)
        {
            // A zero transition-on time shows the message at full opacity at once; the half-second
            // off transition fades it after the hand-off.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            lastGameRules = gameRules;
            gameOverTimeout = 0f;
            gameOverStringPosition = new Vector2();
        }

        /// <summary>
        /// Load content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            highScoreService = ScreenManager.Game.Services.GetService(typeof(IHighScoreService)) as IHighScoreService;
            audioManager = ScreenManager.Game.Services.GetService(typeof(IAudioManager)) as IAudioManager;
            storageService = ScreenManager.Game.Services.GetService(typeof(IStorageService)) as IStorageService;

            var viewportConfigurationService = ScreenManager.Game.Services.GetService(typeof(IViewportConfigurationService)) as IViewportConfigurationService;
            titleSafeArea = Utility.GetTitleSafeArea(viewportConfigurationService.DefaultViewport);
        }

        /// <summary>
        /// Grows the game over message and moves on once it has been shown long enough.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The hand-off below exits this screen, so it runs once; the transition off only
            // fades the message.
            if (IsExiting)
                return;

            if (gameOverTimeout > GameConstants.GAME_OVER_FADE_OUT_TIME)
            {
                // With storage disabled and no scores loaded, the tables are simply set up.
                // Otherwise, tables that don't match the enabled game modes, or a failed load,
                // cause the tables to be cleared and rebuilt before they are read below.
                if (!storageService.Enabled && !highScoreService.HighScoresLoaded)
                {
                    HighScoreUtilities.InitialiseHighScores(highScoreService);
                }
                else if (!CollectionUtilities.VerifyMatchingHighScoreTablesAndAvailableGameModes(
                            highScoreService.LocalHighScoreCollection.AvailableHighScoreTableNames,
                            GameConstants.ENABLED_GAME_MODE_NAMES)
                            || highScoreService.ErrorLoadingHighScores)
                {
                    highScoreService.LocalHighScoreCollection.ClearHighScores();
                    HighScoreUtilities.InitialiseHighScores(highScoreService);
                    highScoreService.ClearError();
                }

                // Play the game-over sound.
                highScores = highScoreService.LocalHighScoreCollection.GetHighScoreTableForMode(lastGameRules.Name);
                audioManager.PlaySound("sf-production-game_over");

                // Only a qualifying score gets the name-entry screen along with the menu screens.
                if (highScores.IsAHighScore(lastGameRules.Score))
                {
                    LoadingScreen.Load(
                        ScreenManager,
                        true,
                        new BackgroundScreen(),
                        new AttractScreen(),
                        new MainMenuScreen(),
                        new EnterNameScreen(lastGameRules));
                }
                else
                {
                    LoadingScreen.Load(
                        ScreenManager,
                        true,
                        new BackgroundScreen(),
                        new AttractScreen(),
                        new MainMenuScreen());
                }
            }
            else
            {
                // Grow the game-over message over time.
                gameOverTimeout += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Scale starts at 0.08 and grows exponentially, reaching about 0.14 after one
                // second and 0.45 after three.
                gameOverStringScale = (float)(0.070 * Math.Pow(Math.E, 0.611 * gameOverTimeout) + 0.01);
                // The position is recomputed each frame because the centred placement depends on
                // the current scale.
                gameOverStringPosition = Utility.GetFontPositionFor(
                    titleSafeArea,
                    ScreenManager.DefaultTitleFont,
                    GameConstants.GAME_OVER_MSG,
                    TextAnchor.Center,
                    gameOverStringScale);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // Set text colour based on transition time.
            gameOverMessageColour = new Color(255, 255, 255, TransitionAlpha);

            ScreenManager.SpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            // Display game over message.
            ScreenManager.SpriteBatch.DrawString(
                ScreenManager.DefaultTitleFont,
                GameConstants.GAME_OVER_MSG,
                gameOverStringPosition,
                gameOverMessageColour,
                0,
                Vector2.Zero,
                gameOverStringScale,
                SpriteEffects.None,
                1);
            
            ScreenManager.SpriteBatch.End();
        }
    }
}

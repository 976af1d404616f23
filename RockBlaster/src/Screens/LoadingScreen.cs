using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XELibrary;
using XELibrary.ScreenManager;

namespace RockBlaster.Screens
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself in normal operation, but this screen is also used to display
    /// "please wait" messages between levels or other situations where the player
    /// has to sit through a lengthy delay.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        #region Fields

        bool loadingIsSlow;
        bool otherScreensAreGone;

        GameScreen[] screensToLoad;

        Color loadingTextColour;
        Vector2 loadingTextPosition;

        #endregion

        #region Initialization

        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            // Only the fade-in is timed; the screen removes itself right after the load so has no
            // fade-out.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.

            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad);

            // It is added after every other screen has been told to exit, so once they finish it
            // becomes the only screen.
            screenManager.AddScreen(loadingScreen);
        }


        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone)
            {
                // Removed before the new screens are added so the count in Draw cannot count this
                // screen again.
                ScreenManager.RemoveScreen(this);

                // Now create any new screens that we need
                foreach (GameScreen screen in screensToLoad)
                {
                    // Null entries in the params array are skipped, so callers can pass optional
                    // screens.
                    if (screen != null)
                    {
                        ScreenManager.AddScreen(screen);
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell the game's
                // timing mechanism that we have just finished a very long frame, and that 
                // it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }


        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the
            // screens to be gone: in order for the transition to look good we must
            // have actually drawn a frame without them before we perform the load.
            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                // Only set in Draw, so the load always comes one frame after a frame drawn without
                // the old screens.
                otherScreensAreGone = true;
            }

            // The game can run very slowly at times, so if loadingIsSlow we 
            // display a "Loading..." message so that the user knows what's
            // happening obviously.
            if (loadingIsSlow)
            {
                ScreenManager.Game.GraphicsDevice.Clear(Color.Black);

                string loadingMessage = UIScreenStrings.LoadingMessage;

                // Alpha follows the transition, so the text fades in with the screen.
                loadingTextColour = new Color(255, 255, 255, TransitionAlpha);

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Rectangle safeArea = Utility.GetTitleSafeArea(viewport);

                loadingTextPosition = Utility.GetFontPositionFor(safeArea, 
                    ScreenManager.DefaultTitleFont, loadingMessage, TextAnchor.Center);
                
                ScreenManager.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.DefaultTitleFont, 
                    loadingMessage, loadingTextPosition, loadingTextColour);
                ScreenManager.SpriteBatch.End();
            }
        }
        #endregion Update and Draw
    }
}

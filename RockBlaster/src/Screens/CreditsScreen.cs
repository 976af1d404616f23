/*
 * Plays the credit page textures as a timed slideshow, one page at a time. LoadContent loads one
 * texture per CurrentCreditScreenPage value into an array indexed by that value. Update moves the
 * page through three states (fade in, wait, fade out) and resets timeInState to zero on each
 * change. Draw turns the state and timeInState into the page's opacity, while HandleInput can only
 * cut the wait short. The screen exits after the page at the array's last index has faded out.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XELibrary;
#endregion

namespace RockBlaster.Screens
{
    /// <summary>
    /// Shows the credit pages in the order CurrentCreditScreenPage declares them. Each page fades
    /// in, waits, then fades out; accepting skips the wait. The screen closes after the last page.
    /// </summary>
    class CreditsScreen : ContentScreen
    {
        #region Fields

        /// <summary>
        /// With these values a page that is not skipped stays on screen for six seconds: one second
        /// in, four waiting, one out.
        /// </summary>
        readonly TimeSpan FADE_TIME = TimeSpan.FromSeconds(1);
        readonly TimeSpan WAIT_TIME = TimeSpan.FromSeconds(4);

        private ContentManager content;
        private Texture2D[] creditPageTextures;
        private CurrentCreditScreenPage currentPage;
        private CurrentCreditPageState currentPageState;
        private TimeSpan timeInState;

        #endregion

        #region Initialization

        public CreditsScreen()
            : base(UIScreenStrings.HelpAndOptionsCredits)
        {
            currentPage = CurrentCreditScreenPage.MS_LOGO;
            currentPageState = CurrentCreditPageState.FADE_IN;
            timeInState = TimeSpan.Zero;
        }

        /// <summary>
        /// Loads one texture per page, named after the page: Textures\credits_ms_logo and so on.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // Every enum value gets a slot and its int value is the slot index, so Update and Draw
            // index the array with currentPage directly.
            CurrentCreditScreenPage[] pages = (CurrentCreditScreenPage[])Enum.GetValues(typeof(CurrentCreditScreenPage));
            creditPageTextures = new Texture2D[pages.Length];

            foreach (CurrentCreditScreenPage page in pages)
            {
                creditPageTextures[(int)page] = content.Load<Texture2D>("Textures\\credits_" + page.ToString().ToLowerInvariant());
            }
        }

        public override void UnloadContent()
        {
            if (content != null)
                content.Unload();

            base.UnloadContent();
        }

        #endregion

        #region Handle Input, Update and Draw

        public override void HandleInput()
        {
            base.HandleInput();

            // Accept is ignored during fades. During the wait it sets the clock to the full wait,
            // so the next Update moves straight to fade out.
            if (ActiveGameInputMapper != null && ActiveGameInputMapper.MenuAccept
                && currentPageState == CurrentCreditPageState.WAIT)
            {
                timeInState = WAIT_TIME;
            }
        }

        /// <summary>
        /// Moves the current page through fade in, wait and fade out, then on to the next page.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Returning here stops the clock while the screen is inactive, so the page carries on
            // from the same point.
            if (!IsActive)
                return;

            timeInState += gameTime.ElapsedGameTime;

            switch (currentPageState)
            {
                case CurrentCreditPageState.FADE_IN:
                    if (timeInState >= FADE_TIME)
                    {
                        currentPageState = CurrentCreditPageState.WAIT;
                        // Resetting to zero drops the overshoot: a frame ending 1.016 s into the
                        // fade starts the wait at 0, not 0.016.
                        timeInState = TimeSpan.Zero;
                    }
                    break;

                case CurrentCreditPageState.WAIT:
                    if (timeInState >= WAIT_TIME)
                    {
                        currentPageState = CurrentCreditPageState.FADE_OUT;
                        timeInState = TimeSpan.Zero;
                    }
                    break;

                case CurrentCreditPageState.FADE_OUT:
                    if (timeInState >= FADE_TIME)
                    {
                        // Exiting and returning here keeps currentPage from stepping past the last
                        // slot of the array.
                        if ((int)currentPage == creditPageTextures.Length - 1)
                        {
                            ExitScreen();
                            return;
                        }

                        currentPage++;
                        currentPageState = CurrentCreditPageState.FADE_IN;
                        timeInState = TimeSpan.Zero;
                    }
                    break;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            base.Draw(gameTime);

            // Page opacity: rising while fading in, full while waiting, falling while fading out.
            float pageOpacity = MathHelper.Clamp((float)(timeInState.TotalSeconds / FADE_TIME.TotalSeconds), 0f, 1f);

            // For example, 0.25 s into fade in gives 0.25, and 0.25 s into fade out gives 0.75.
            if (currentPageState == CurrentCreditPageState.WAIT)
                pageOpacity = 1f;
            else if (currentPageState == CurrentCreditPageState.FADE_OUT)
                pageOpacity = 1f - pageOpacity;

            Texture2D pageTexture = creditPageTextures[(int)currentPage];
            Vector2 pagePosition = Utility.GetTexturePositionFor(TitleSafeArea, pageTexture, TextAnchor.Center, 1.0f);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            // Scaling by TransitionAlpha / 255 lets the screen's own transition fade the page too:
            // at TransitionAlpha 255 and opacity 0.5 the page draws at half strength.
            spriteBatch.Draw(pageTexture, pagePosition, Color.White * (pageOpacity * TransitionAlpha / 255f));
            spriteBatch.End();
        }

        #endregion
    }
}

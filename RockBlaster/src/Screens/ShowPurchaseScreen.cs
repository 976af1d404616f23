/*
 * Shows a trial-mode purchase prompt in which three mode backgrounds cross-fade behind a fixed
 * heading and three captions. LoadContent must run first, since it fetches the input mapper and
 * the audio, music and trial services and loads every texture. Update drives a shared timer that
 * sets both the fade opacity and the background pair Draw uses, and it closes the screen once
 * trial mode ends. HandleInput quits the game, closes the screen or opens the marketplace.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XELibrary;
using XELibrary.ScreenManager;
using ThraeX.Platform;
using RockBlaster.Screens;

namespace RockBlaster.Screens
{
    /// <summary>
    /// A simple static screen that shows what the player has to do in order to purchase the game.
    /// </summary>    
    class ShowPurchaseScreen : ContentScreen
    {
        #region Fields
        #region Upsell Graphics
        /// <summary>
        /// Each background stays for ten seconds, and the same span scales the fade, so opacity
        /// reaches its top value just as the next switch happens.
        /// </summary>
        readonly TimeSpan TIME_BETWEEN_BACKGROUND_CHANGE = new TimeSpan(0, 0, 10);

        /// <summary>
        /// Which the currently selected upsell screen is.
        /// </summary>
        int currentUpsellScreen = 1;
        /// <summary>
        /// Always one step behind currentUpsellScreen, since both advance together and wrap at the
        /// array length: (1,0), (2,1), (0,2), then back to (1,0).
        /// </summary>
        int previousUpsellScreen = 0;
        /// <summary>
        /// Despite its name this counts time elapsed since the last switch, growing from zero to
        /// the interval; Update resets it after each switch.
        /// </summary>
        TimeSpan timeUntilBackgroundChange;

        Texture2D[] upsellScreensArray = new Texture2D[3];
        /// <summary>
        /// Alpha for the fading background, 0–255, rebuilt each Update from the fraction of the
        /// interval elapsed.
        /// </summary>
        byte currentUpsellScreenOpacity;

        Texture2D upsellHeading;
        Texture2D upsellClassicText;
        Texture2D upsellSurvivalText;
        Texture2D upsellHighScoresText;
        #endregion

        ContentManager content;
        SpriteBatch spriteBatch;
        MeteorSwarmInputMapper activeGameInputMapper;
        ITrialService trialService;
        IAudioManager audioManager;
        IBackgroundMusicPlaybackService backgroundMusicPlaybackService;
        #endregion

        #region Initialization        
        /// <summary>
        /// Constructor.
        /// </summary>
        public ShowPurchaseScreen()
            : base("")
        {
            // Starting at the full interval makes the first Update switch at once, so the first
            // pair shown is current 2 with previous 1.
            timeUntilBackgroundChange = TIME_BETWEEN_BACKGROUND_CHANGE;
        }


        public override void LoadContent()
        {
            base.LoadContent();

            spriteBatch = ScreenManager.SpriteBatch;

            // The cast exposes the MeteorSwarmInputMapper members HandleInput reads; any other
            // mapper type throws InvalidCastException here.
            activeGameInputMapper = (MeteorSwarmInputMapper)ActiveGameInputMapper;

            audioManager = (IAudioManager)ScreenManager.Game.Services.GetService(typeof(IAudioManager));
            backgroundMusicPlaybackService = (IBackgroundMusicPlaybackService)ScreenManager.Game.Services.GetService(typeof(IBackgroundMusicPlaybackService));
            trialService = (ITrialService)ScreenManager.Game.Services.GetService(typeof(ITrialService));

            // A screen-owned ContentManager rooted at "Content" and created only once, so
            // UnloadContent can release these textures without touching other screens' content.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services,
                                             "Content");

            upsellScreensArray[0] = content.Load<Texture2D>(@"Textures\upsell_ms_mode");
            upsellScreensArray[1] = content.Load<Texture2D>(@"Textures\upsell_survival_mode");
            upsellScreensArray[2] = content.Load<Texture2D>(@"Textures\upsell_classic_mode");
            upsellHeading = content.Load<Texture2D>(@"Textures\upsell_heading_text");
            upsellClassicText = content.Load<Texture2D>(@"Textures\upsell_classic_text");
            upsellSurvivalText = content.Load<Texture2D>(@"Textures\upsell_survival_text");
            upsellHighScoresText = content.Load<Texture2D>(@"Textures\upsell_highscores_text");

            ReplaceAllContentStringsWith(UIScreenStrings.ShowPurchaseScreenFooter);
        }

        public override void UnloadContent()
        {
            if (content != null)
                content.Unload();

            base.UnloadContent();
        }
        #endregion        

        #region Input Handling

        public override void HandleInput()
        {
            // The else-if chain acts on at most one input per call, with accept taking priority
            // over cancel and the marketplace request.
            if (activeGameInputMapper.MenuAccept)
            {
                backgroundMusicPlaybackService.StopBackgroundMusic();
                ScreenManager.Game.Exit();
            }
            else if (activeGameInputMapper.MenuCancel)
            {
                audioManager.PlaySound("lyden-ggui03-reverse");
                ExitScreen();
            }
            else if (activeGameInputMapper.ChangeHighScoreTable)
            {
                // The high-score-table switch input is reused here to open the marketplace for the
                // player the mapper reports.
                trialService.ShowMarketplace(activeGameInputMapper.PlayerIndex);
            }
                
        }
        #endregion Input Handling

        #region Update and Draw
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Once trial mode ends the screen closes itself and skips the fade bookkeeping for
            // this frame.
            if (!trialService.IsTrialMode)
            {
                ExitScreen();
                return;
            }
                
            timeUntilBackgroundChange += gameTime.ElapsedGameTime;

            // Opacity is the elapsed fraction of the interval scaled to 256, so 5 seconds into a
            // 10-second interval gives 0.5 × 256 = 128.
            currentUpsellScreenOpacity = (byte)((timeUntilBackgroundChange.TotalSeconds / TIME_BETWEEN_BACKGROUND_CHANGE.TotalSeconds) * 256.0f);

            if (timeUntilBackgroundChange >= TIME_BETWEEN_BACKGROUND_CHANGE)
            {
                currentUpsellScreen++;

                if (currentUpsellScreen >= upsellScreensArray.Length)
                    currentUpsellScreen = 0;

                previousUpsellScreen++;

                if (previousUpsellScreen >= upsellScreensArray.Length)
                    previousUpsellScreen = 0;

                timeUntilBackgroundChange = TimeSpan.Zero;
            }
        }


        public override void Draw(GameTime gameTime)
        {
            // Clear full back buffer
            ScreenManager.Game.GraphicsDevice.Clear(new Color(Color.Black, 0.0f));

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            Color mainColor = new Color(255, 255, 255, TransitionAlpha);
            // The fading layer's alpha combines the screen transition with the cross-fade:
            // TransitionAlpha 255 and opacity 128 give 255 × 128 / 256 = 127.5, truncated to 127.
            Color secondaryUpsellScreenColor = new Color((byte)255, (byte)255, (byte)255, (byte)((TransitionAlpha * currentUpsellScreenOpacity) / 256f));
            Vector2 upsellHeadingCentre = Utility.GetTexturePositionFor(TitleSafeArea, upsellHeading, TextAnchor.TopCenter, 1.0f);
            Vector2 upsellSurvivalTextLeft = Utility.GetTexturePositionFor(TitleSafeArea, upsellSurvivalText, TextAnchor.Left, 1.0f);
            Vector2 upsellHighScoresTextBottom = Utility.GetTexturePositionFor(TitleSafeArea, upsellHighScoresText, TextAnchor.BottomCenter, 1.0f);
            Vector2 upsellClassicTextRight = Utility.GetTexturePositionFor(TitleSafeArea, upsellClassicText, TextAnchor.Right, 1.0f);

            // The survival caption is lifted and the classic caption lowered by 128 pixels, so the
            // left and right captions sit at different heights.
            upsellSurvivalTextLeft.Y -= 128.0f;
            upsellClassicTextRight.Y += 128.0f;

            // BackToFront sorting puts the backgrounds, drawn at depth 1.0, behind the heading and
            // captions at depth 0.0.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            // Draw current background, fading in with the current opacity.
            spriteBatch.Draw(upsellScreensArray[currentUpsellScreen], new Rectangle(0, 0, GameConstants.TARGET_DISPLAY_WIDTH, GameConstants.TARGET_DISPLAY_HEIGHT), null, secondaryUpsellScreenColor, 0.0f, Vector2.Zero, SpriteEffects.None, 1.0f);

            // Draw previous background at full strength.
            spriteBatch.Draw(upsellScreensArray[previousUpsellScreen], new Rectangle(0, 0, GameConstants.TARGET_DISPLAY_WIDTH, GameConstants.TARGET_DISPLAY_HEIGHT), null, mainColor, 0.0f, Vector2.Zero, SpriteEffects.None, 1.0f);
            spriteBatch.Draw(upsellHeading, upsellHeadingCentre, null, mainColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
            spriteBatch.Draw(upsellSurvivalText, upsellSurvivalTextLeft, null, mainColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
            spriteBatch.Draw(upsellHighScoresText, upsellHighScoresTextBottom, null, mainColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
            spriteBatch.Draw(upsellClassicText, upsellClassicTextRight, null, mainColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
            spriteBatch.End();

            // Base drawing runs after this batch has ended, so anything the base screen draws
            // appears over the upsell graphics.
            base.Draw(gameTime);
        }

        #endregion Update and Draw
    }
}

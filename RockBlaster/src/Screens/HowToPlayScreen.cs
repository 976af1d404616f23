/*
 * Shows a how-to-play picture over a darkened background and, in the full version, lets the player
 * cycle through three instruction pages. LoadContent fetches the trial service, creates its own
 * content manager and loads the pages. HandleInput advances the page index, but only outside trial
 * mode, and wraps it back to the start. Draw renders the current page at a fixed position, faded
 * along with the screen transition.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

using XELibrary;
using XELibrary.ScreenManager;

using ThraeX.Platform;
#endregion

namespace RockBlaster.Screens
{
    class HowToPlayScreen : ContentScreen
    {
        /// <summary>
        /// The index order is the cycle order. Page 0 is shown first and is the only page reachable
        /// in trial mode.
        /// </summary>
        private Texture2D[] instructionPageTextures = new Texture2D[3];
        private ContentManager content;
        /// <summary>
        /// Top-left pixel position at which every page is drawn.
        /// </summary>
        private Vector2 instructionScreenPosition = new Vector2(128f, 104f);
        private int instructionPageNumber;
        private SpriteBatch spriteBatch;
        private MeteorSwarmInputMapper activeGameInputMapper;
        ITrialService trialService;

        public HowToPlayScreen()
            : base(UIScreenStrings.HelpAndOptionsHowToPlay)
        {
            instructionPageNumber = 0;
        }

        public override void LoadContent()
        {
            base.LoadContent();
            trialService =
                (ITrialService)ScreenManager.Game.Services.GetService(
                    typeof(ITrialService));

            // The content manager is created once per screen and reused if LoadContent runs again.
            // UnloadContent releases everything loaded through it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            activeGameInputMapper = (MeteorSwarmInputMapper)ActiveGameInputMapper;
            spriteBatch = ScreenManager.SpriteBatch;

            instructionPageTextures[0] = content.Load<Texture2D>("Textures\\meteorswarmmode_howtoplay");
            instructionPageTextures[1] = content.Load<Texture2D>("Textures\\survivalmode_howtoplay");
            instructionPageTextures[2] = content.Load<Texture2D>("Textures\\classicmode_howtoplay");

            // Only the full version switches to the full footer text, matching the page cycling
            // that HandleInput allows only outside trial mode.
            if (!trialService.IsTrialMode)
            {
                ReplaceAllContentStringsWith(UIScreenStrings.HowToPlayScreenFullFooter);
            }
        }

        public override void UnloadContent()
        {
            if (content != null)
                content.Unload();

            base.UnloadContent();
        }

        public override void HandleInput()
        {
            base.HandleInput();

            if (!trialService.IsTrialMode && activeGameInputMapper.ChangeHighScoreTable)
            {
                instructionPageNumber++;

                // Example: with three pages, index 2 increments to 3, which equals Length, so it
                // wraps to 0.
                if (instructionPageNumber >= instructionPageTextures.Length)
                    instructionPageNumber = 0;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Fade the background to black
            ScreenManager.FadeBackBufferToBlack(
                TransitionAlpha * 2 / 3);

            // The base screen draws first, so the instruction page lands on top of whatever the
            // base draws.
            base.Draw(gameTime);

            // Draw our instruction graphics
            Color textColor = new Color(
                255,
                255,
                255, TransitionAlpha);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            spriteBatch.Draw(instructionPageTextures[instructionPageNumber],
                             instructionScreenPosition,
                             textColor);

            spriteBatch.End();
        }
    }
}

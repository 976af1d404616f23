/*
 * Abstract base for screens that show one page of a high score table: NUMBER_OF_SCORES_PER_SCREEN
 * consecutive rows starting at FirstScoreOnPage, drawn over a dimmed backdrop. LoadContent loads
 * the score font into the screen's own ContentManager. It also resolves the storage, audio,
 * high-score, music and gamer services from the game's service container, and derived screens
 * reach these through protected properties. A derived screen supplies HighScores and a colour for
 * each row. Until HighScores is assigned, Draw shows only the ContentScreen title and footer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ThraeX.Input;
using ThraeX.Storage;
using XELibrary;
using XELibrary.ScreenManager;

namespace RockBlaster.Screens
{
    internal abstract class BaseHighScoreScreen : ContentScreen
    {
        /// <summary>
        /// Public, static and not readonly, so any code can change the page size.
        /// NumberOfScoresPerScreen and the row layout read it afresh on every draw.
        /// </summary>
        public static int NUMBER_OF_SCORES_PER_SCREEN = 10;

        private HighScoreTable highScores;

        private IStorageService storageService;
        private IAudioManager audioManager;
        private IHighScoreService highScoreService;
        private IBackgroundMusicPlaybackService backgroundMusicPlaybackService;
        private ILoggedInGamerService loggedInGamerService;
        private ContentManager content;
        private SpriteFont highScoreFont;

        protected BaseHighScoreScreen(string screenName)
            : base(screenName)
        {
            FirstScoreOnPage = 0;
        }

        /// <summary>
        /// Load high scores.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // The ContentManager is created only once per screen instance, so a repeated
            // LoadContent reuses it. UnloadContent releases everything it loaded.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            highScoreFont = content.Load<SpriteFont>(@"Fonts\PressStart-18-Regular");

            InitialiseServices();

            // Resetting the game's elapsed time after loading stops the game loop from treating
            // the load time as lag to catch up on.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();
            base.UnloadContent();
        }

        private void InitialiseServices()
        {
            highScoreService = (IHighScoreService)ScreenManager.Game.Services.GetService(typeof(IHighScoreService));
            backgroundMusicPlaybackService = (IBackgroundMusicPlaybackService)ScreenManager.Game.Services.GetService(typeof(IBackgroundMusicPlaybackService));
            loggedInGamerService = (ILoggedInGamerService)ScreenManager.Game.Services.GetService(typeof(ILoggedInGamerService));
            audioManager = (IAudioManager)ScreenManager.Game.Services.GetService(typeof(IAudioManager));
            storageService = (IStorageService)ScreenManager.Game.Services.GetService(typeof(IStorageService));
        }

        protected void LoadHighScoreTables()
        {
            // Loading goes through the high score service; results are read later from its
            // LocalHighScoreCollection rather than returned here.
            HighScoreService.LoadHighScoresFromStorage();
        }

        protected HighScoreTable HighScores
        {
            get { return highScores; }
            set { highScores = value; }
        }

        protected IAudioManager AudioManager => audioManager;
        protected IHighScoreService HighScoreService => highScoreService;
        protected IBackgroundMusicPlaybackService BackgroundMusicPlaybackService => backgroundMusicPlaybackService;
        protected ILoggedInGamerService LoggedInGamerService => loggedInGamerService;
        protected SpriteFont HighScoreFont => highScoreFont;

        protected IStorageService StorageService => storageService;

        protected int FirstScoreOnPage { get; set; }

        protected int NumberOfScoresPerScreen => NUMBER_OF_SCORES_PER_SCREEN;

        /// <summary>
        /// Called once per drawn row with the zero-based table index, letting derived screens
        /// highlight particular entries.
        /// </summary>
        protected abstract Color GetColourForHighScoreEntryInPosition(int position);

        public override void Draw(GameTime gameTime)
        {
            // Dims the screens behind to two thirds of the transition alpha (for example, 255
            // becomes 170) before the base class draws the title and footer.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            base.Draw(gameTime);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            if (highScores != null)
            {
                // BackToFront sorting is used with layer depth 1 for shadows and 0 for text, so
                // each shadow lands behind its text regardless of call order.
                spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);
                DrawHighScores(spriteBatch);
                spriteBatch.End();
            }
        }

        private void DrawHighScores(SpriteBatch spriteBatch)
        {
            float fontScale = 1.0f;

            float nameHeight = HighScoreFont.MeasureString("Hello").Y;

            // Space the entire block of scores across the title safe area.
            float blockOfScoresHeight = NumberOfScoresPerScreen * (nameHeight*fontScale + 10);

            // Centres the block vertically in the safe area. With an 18-pixel line, the block is
            // 10 × 28 = 280 pixels, so in a 648-pixel-tall area the first row starts 184 pixels
            // below its top.
            float firstScorePosition = TitleSafeArea.Y + (int)((TitleSafeArea.Height - blockOfScoresHeight) / 2);

            Vector2 normalScorePosition = new Vector2(0.0f, firstScorePosition);

            Vector2 shadowScorePosition;

            Color shadowColor = new Color(GameConstants.TEXT_SHADOW_COLOR, TransitionAlpha / 2);
            Color scoreColor;

            string rank;
            string score;
            string name;
            string secondary;

            // Draw four columns.
            for (int x = FirstScoreOnPage; x < FirstScoreOnPage + NumberOfScoresPerScreen; x++)
            {
                // Rows are indexed directly from FirstScoreOnPage for a full page, so the table
                // must hold at least FirstScoreOnPage + NumberOfScoresPerScreen entries.
                scoreColor = GetColourForHighScoreEntryInPosition(x);

                // The rank is one-based and right-aligned in two characters, so index 0 prints "
                // 1." and index 9 prints "10.". The score is zero-padded to six digits, so 4250
                // prints "004250". The name is left-aligned in a 15-character field.
                rank = string.Format("{0,2}.", x + 1);
                score = string.Format("{0:000000}", HighScores.HighScores[x].Score);
                name = string.Format("{0,-15}", HighScores.HighScores[x].Name);
                secondary = string.Format("{0}", HighScores.HighScores[x].SecondaryItem);

                // Rank
                normalScorePosition.X = GameConstants.SCORE_NUMBER_POSITION;
                // The shadow's Y offset is set only here. Later columns recompute just X using
                // TEXT_SHADOW_OFFSET_PIXELS and keep this Y.
                shadowScorePosition = Vector2.Add(normalScorePosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);
                spriteBatch.DrawString(highScoreFont, rank, shadowScorePosition, shadowColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1f);
                spriteBatch.DrawString(highScoreFont, rank, normalScorePosition, scoreColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
                normalScorePosition.X = GameConstants.SCORE_VALUE_POSITION;
                shadowScorePosition.X = normalScorePosition.X + GameConstants.TEXT_SHADOW_OFFSET_PIXELS;

                // Score
                spriteBatch.DrawString(highScoreFont, score, shadowScorePosition, shadowColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1);
                spriteBatch.DrawString(highScoreFont, score, normalScorePosition, scoreColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
                normalScorePosition.X = GameConstants.SCORE_NAME_POSITION;
                shadowScorePosition.X = normalScorePosition.X + GameConstants.TEXT_SHADOW_OFFSET_PIXELS;

                // Name
                spriteBatch.DrawString(highScoreFont, name, shadowScorePosition, shadowColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1.0f);
                spriteBatch.DrawString(highScoreFont, name, normalScorePosition, scoreColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
                normalScorePosition.X = GameConstants.SCORE_SEC_POSITION;
                shadowScorePosition.X = normalScorePosition.X + GameConstants.TEXT_SHADOW_OFFSET_PIXELS;

                // Secondary High Score value
                spriteBatch.DrawString(highScoreFont, secondary, shadowScorePosition, shadowColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1.0f);
                spriteBatch.DrawString(highScoreFont, secondary, normalScorePosition, scoreColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

                // Advance the draw position to the next row.
                normalScorePosition.Y += nameHeight*fontScale + 10;
            }
        }
    }
}

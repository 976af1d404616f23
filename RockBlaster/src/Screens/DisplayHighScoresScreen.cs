using Microsoft.Xna.Framework;

namespace RockBlaster.Screens
{
    /// <summary>
    /// Shows the high score table of each enabled game mode. The high score table button moves to
    /// the next mode's table; up and down scroll a page at a time.
    /// </summary>
    internal class DisplayHighScoresScreen : BaseHighScoreScreen
    {
        private HighScoreScreenState highScoreScreenState;
        private int currentGameModeIndex;
        private MeteorSwarmInputMapper activeGameInputMapper;

        public DisplayHighScoresScreen()
            : base(UIScreenStrings.MainMenuHighScores)
        {
            highScoreScreenState = HighScoreScreenState.WAIT_FOR_HIGH_SCORE_LOAD;
            currentGameModeIndex = 0;
        }

        /// <summary>
        /// Load high scores.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            activeGameInputMapper = (MeteorSwarmInputMapper)ActiveGameInputMapper;

            ReplaceAllContentStringsWith(UIScreenStrings.HighScoresScreenFooter);
            AddStringToContentStringsList(UIScreenStrings.ContentScreenDefaultFooter);
        }

        public override void HandleInput()
        {
            base.HandleInput();

            if (highScoreScreenState != HighScoreScreenState.DISPLAY_SCORES)
                return;

            if (activeGameInputMapper.ChangeHighScoreTable)
            {
                currentGameModeIndex++;

                if (currentGameModeIndex >= GameConstants.ENABLED_GAME_MODE_NAMES.Length)
                    currentGameModeIndex = 0;

                AudioManager.PlaySound("lyden-ggui07");
                ShowHighScoreTableForCurrentGameMode();
            }

            // Scrolling moves a whole page, kept between the first and the last page.
            if (activeGameInputMapper.HighScoreScrollUpTap
                || activeGameInputMapper.HighScoreScrollUpTime >= GameConstants.TIME_BEFORE_NEXT_MENU_CHANGE)
            {
                FirstScoreOnPage = MathHelper.Max(FirstScoreOnPage - NumberOfScoresPerScreen, 0);
                activeGameInputMapper.ResetMenuPresses();
            }
            else if (activeGameInputMapper.HighScoreScrollDownTap
                || activeGameInputMapper.HighScoreScrollDownTime >= GameConstants.TIME_BEFORE_NEXT_MENU_CHANGE)
            {
                FirstScoreOnPage = MathHelper.Min(FirstScoreOnPage + NumberOfScoresPerScreen,
                    HighScores.NumberOfScores - NumberOfScoresPerScreen);
                activeGameInputMapper.ResetMenuPresses();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (!IsActive || highScoreScreenState != HighScoreScreenState.WAIT_FOR_HIGH_SCORE_LOAD)
                return;

            // Loading retries each frame until storage has been mounted and the scores are read.
            if (!HighScoreService.HighScoresLoaded)
                LoadHighScoreTables();

            if (!HighScoreService.HighScoresLoaded)
                return;

            // A load error resets to default tables after an alert; tables that do not match the
            // enabled modes are reset without one.
            if (HighScoreService.ErrorLoadingHighScores)
            {
                ScreenManager.AddScreen(new AlertBoxScreen(UIScreenStrings.HighScoreLoadingError));
                HighScoreUtilities.InitialiseHighScores(HighScoreService);
                HighScoreService.ClearError();
            }
            else if (!CollectionUtilities.VerifyMatchingHighScoreTablesAndAvailableGameModes(
                HighScoreService.LocalHighScoreCollection.AvailableHighScoreTableNames, GameConstants.ENABLED_GAME_MODE_NAMES))
            {
                HighScoreUtilities.InitialiseHighScores(HighScoreService);
            }

            ShowHighScoreTableForCurrentGameMode();
            highScoreScreenState = HighScoreScreenState.DISPLAY_SCORES;
        }

        private void ShowHighScoreTableForCurrentGameMode()
        {
            string gameModeName = GameConstants.ENABLED_GAME_MODE_NAMES[currentGameModeIndex];

            HighScores = HighScoreService.LocalHighScoreCollection.GetHighScoreTableForMode(gameModeName);
            FirstScoreOnPage = 0;
            ContentTitle = string.Format(UIScreenStrings.HighScoresScreenTableTitle, gameModeName);
        }

        protected override Color GetColourForHighScoreEntryInPosition(int position)
        {
            return new Color(255, 255, 255, TransitionAlpha);
        }
    }
}

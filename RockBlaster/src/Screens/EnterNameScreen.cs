/*
 * After a game ends, shows the high score table for the finished game's mode and inserts the
 * player's score under a name. Update runs a small state machine. The first active update
 * validates the loaded tables, resetting them with an alert if loading failed or if their names
 * don't match the enabled game modes, and selects the mode's table. The next update takes a name
 * from the signed-in gamer tag, or pushes a TextEntryScreen whose callback does the insertion.
 * Once the score is inserted, the page is scrolled around the new entry, which is drawn in yellow.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RockBlaster.GameRules;
using RockBlaster.Scores;
using XELibrary;
using XELibrary.ScreenManager;

namespace RockBlaster.Screens
{
    internal class EnterNameScreen : BaseHighScoreScreen
    {
        bool guideIsVisible;
        readonly IGameRules gameRulesFromGame;
        HighScoreScreenState highScoreEntryState;
        int savedHighScorePosition;

        private IHighScoreSharingService scoreSharingService;

        public EnterNameScreen(IGameRules gameRulesFromGame)
            : base(UIScreenStrings.MainMenuHighScores) 
        {
            this.gameRulesFromGame = gameRulesFromGame;
            // Table validation has to happen first, because HighScores is only assigned in that
            // state.
            highScoreEntryState = HighScoreScreenState.WAIT_FOR_HIGH_SCORE_LOAD;
        }

        /// <summary>
        /// Load high scores.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            BackgroundMusicPlaybackService.StartBackgroundMusic(@"Music\lyden-tenacious");

            scoreSharingService = (IHighScoreSharingService)ScreenManager.Game.Services.GetService(typeof(IHighScoreSharingService));

            // When storage is disabled and nothing has been loaded, default tables are created
            // here so that the first update has tables to validate.
            if (!StorageService.Enabled && !HighScoreService.HighScoresLoaded)
            {
                HighScoreUtilities.InitialiseHighScores(HighScoreService);
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If the guide is visible, bail out. Otherwise, keep polling.
            if (!IsActive || guideIsVisible)
                return;

            switch (highScoreEntryState)
            {
                case HighScoreScreenState.WAIT_FOR_HIGH_SCORE_LOAD:
                    // Both recovery branches clear the local collection, rebuild the default
                    // tables and clear the error flag. The lookup below then runs against either
                    // the loaded tables or freshly initialised ones.
                    if (HighScoreService.ErrorLoadingHighScores)
                    {
                        ScreenManager.AddScreen(new AlertBoxScreen(UIScreenStrings.HighScoreLoadingError));
                        HighScoreService.LocalHighScoreCollection.ClearHighScores();
                        HighScoreUtilities.InitialiseHighScores(HighScoreService);
                        HighScoreService.ClearError();
                    }
                    else if (!CollectionUtilities.VerifyMatchingHighScoreTablesAndAvailableGameModes(
                        HighScoreService.LocalHighScoreCollection.AvailableHighScoreTableNames, GameConstants.ENABLED_GAME_MODE_NAMES))
                    {
                        // loaded high score table names do not match enum values, so wipe out current high scores and 
                        // initialise a new high score collection.
                        ScreenManager.AddScreen(new AlertBoxScreen(UIScreenStrings.HighScoreLoadingError));
                        HighScoreService.LocalHighScoreCollection.ClearHighScores();
                        HighScoreUtilities.InitialiseHighScores(HighScoreService);
                        HighScoreService.ClearError();
                    }

                    // Picks the table named after the game rules' mode. HighScores is null until
                    // this point, so the base Draw shows no rows before it.
                    HighScores = HighScoreService.LocalHighScoreCollection.GetHighScoreTableForMode(gameRulesFromGame.Name);
                    highScoreEntryState = HighScoreScreenState.GET_PLAYER_NAME;

                    break;

                case HighScoreScreenState.GET_PLAYER_NAME:

                if (LoggedInGamerService.SignedIn)
                {
                    AddScoreToHighScoreTableWithPlayerName(LoggedInGamerService.GamerTag);
                }
                else
                {
                    // The name is limited to 15 characters. The text screen calls
                    // AddScoreToHighScoreTableWithPlayerName with whatever the player accepts.
                    ScreenManager.AddScreen(new TextEntryScreen(UIScreenStrings.HighScoreTextEntryScreenTitle, 15, AddScoreToHighScoreTableWithPlayerName));
                }

                break;

            }
        }

        private void AddScoreToHighScoreTableWithPlayerName(string playerName)
        {
            // The index returned by InsertHighScore is kept both for centring the page and for the
            // yellow highlight.
            savedHighScorePosition = HighScores.InsertHighScore(playerName, gameRulesFromGame.Score, gameRulesFromGame.SecondaryHighScoreValue);
            // Flags the collection for saving; the save itself is left to the high score service.
            HighScoreService.HighScoreSaveRequired = true;

            // If the high score table is being displayed for the first time, the
            // FirstScoreOnPage value must be set to the high score that has just
            // been achieved
            FirstScoreOnPage = savedHighScorePosition - (NumberOfScoresPerScreen / 2);
            // With ten rows per page, position 3 gives 3 - 5 = -2, clamped to 0. Position 48 in a
            // 50-entry table gives 43, and since 43 + 10 ≥ 50 it becomes 40, the last full page.
            if (FirstScoreOnPage < 0)
            {
                FirstScoreOnPage = 0;
            }
            else if (FirstScoreOnPage + NumberOfScoresPerScreen >= HighScores.NumberOfScores)
            {
                FirstScoreOnPage = HighScores.NumberOfScores - NumberOfScoresPerScreen;
            }
            // Switching to DISPLAY_SCORES ends the state handling in Update and turns on the
            // highlight.
            highScoreEntryState = HighScoreScreenState.DISPLAY_SCORES;
            ScreenManager.AddScreen(new LoadingBoxScreen(gameRulesFromGame.Name, savedHighScorePosition));
        }

        protected override Color GetColourForHighScoreEntryInPosition(int position)
        {
            // Only the row at the saved position turns yellow, and only after insertion. Every
            // other row, and every row before insertion, stays white.
            bool highlightNewEntry = (highScoreEntryState == HighScoreScreenState.DISPLAY_SCORES);

            if (highlightNewEntry)
            {
                if (position == savedHighScorePosition)
                {
                    return new Color(255, 255, 0, TransitionAlpha);
                }
            }

            return new Color(255, 255, 255, TransitionAlpha);
        }
    }
}

/*
 * Builds the main menu, wires each entry to a handler and keeps the menu in step with the trial
 * state. LoadContent looks up the five game services that Update and the handlers dereference, so
 * it must run before either of them. Each active Update removes the buy entry and starts a
 * score-sharing connection once the game is out of trial mode, then asks the music service for the
 * menu track. The game-mode handlers pass LoadingScreen a GameplayScreen built from the chosen
 * rules, the mode's local high score table and the starting lives. Classic and Survival are
 * blocked in trial mode with one of two alert boxes, and quitting goes through a confirmation box.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using XELibrary;
using XELibrary.ScreenManager;

using ThraeX.Platform;

using RockBlaster.GameRules;

namespace RockBlaster.Screens
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// These fields are filled in LoadContent. Update and every handler use them without null
        /// checks, so each service must already be registered with the game.
        /// </summary>
        IBackgroundMusicPlaybackService backgroundMusicPlaybackService;
        ITrialService trialService;
        IHighScoreService highScoreService;
        ILoggedInGamerService loggedInGamerService;
        Scores.IHighScoreSharingService scoreSharingService;

        /// <summary>
        /// Makes the removal of the buy entry and the connection attempt happen at most once for
        /// each screen instance.
        /// </summary>
        private bool removedBuyMenuItem;

        #region MainMenuScreen_MenuEntries

        MenuEntry playTutorialModeMenuEntry;
        MenuEntry playMeteorSwarmGameModeMenuEntry;
        MenuEntry playSurvivalGameModeMenuEntry;
        MenuEntry playClassicGameModeMenuEntry;
        MenuEntry highScoresMenuEntry;
        MenuEntry optionsMenuEntry;
        MenuEntry exitMenuEntry;
        MenuEntry buyMenuEntry;

        #endregion

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base(UIScreenStrings.MainMenuTitle)
        {
            // Create our menu entries.
            playTutorialModeMenuEntry = new MenuEntry(UIScreenStrings.MainMenuStartTutorial);
            // The order of the MenuEntries.Add calls below fixes the on-screen order, which places
            // the buy entry at index 4 until Update removes it.
            playMeteorSwarmGameModeMenuEntry = new MenuEntry(UIScreenStrings.MainMenuStartMeteorSwarm);
            playSurvivalGameModeMenuEntry = new MenuEntry(UIScreenStrings.MainMenuStartSurvival);
            playClassicGameModeMenuEntry = new MenuEntry(UIScreenStrings.MainMenuStartClassic);
            // The buy entry is listed until Update finds the full version and removes it.
            buyMenuEntry = new MenuEntry(UIScreenStrings.MainMenuBuyFullVersion);
            highScoresMenuEntry = new MenuEntry(UIScreenStrings.MainMenuHighScores);
            optionsMenuEntry = new MenuEntry(UIScreenStrings.MainMenuHelpAndOptions);
            exitMenuEntry = new MenuEntry(UIScreenStrings.MainMenuExitGame);

            playTutorialModeMenuEntry.Selected +=
                new EventHandler<EventArgs>(PlayTutorialMenuEntrySelected);
            playMeteorSwarmGameModeMenuEntry.Selected +=
                new EventHandler<EventArgs>(PlayMeteorSwarmGameModeMenuEntrySelected);
            playSurvivalGameModeMenuEntry.Selected +=
                new EventHandler<EventArgs>(PlaySurvivalGameModeMenuEntrySelected);
            playClassicGameModeMenuEntry.Selected +=
                new EventHandler<EventArgs>(PlayClassicGameModeMenuEntrySelected);
            buyMenuEntry.Selected +=
                new EventHandler<EventArgs>(BuyFullVersionMenuEntrySelected);
            highScoresMenuEntry.Selected +=
                new EventHandler<EventArgs>(highScoresMenuEntrySelected);
            optionsMenuEntry.Selected +=
                new EventHandler<EventArgs>(OptionsMenuEntrySelected);
            exitMenuEntry.Selected +=
                new EventHandler<EventArgs>(ExitMenuEntrySelected);

            // Add entries to the menu.
            MenuEntries.Add(playTutorialModeMenuEntry);
            // Removing the buy entry later shifts the high scores, options and exit entries up by
            // one index.
            MenuEntries.Add(playMeteorSwarmGameModeMenuEntry);
            MenuEntries.Add(playSurvivalGameModeMenuEntry);
            MenuEntries.Add(playClassicGameModeMenuEntry);
            MenuEntries.Add(buyMenuEntry);
            MenuEntries.Add(highScoresMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(exitMenuEntry);

            // The flag only controls the one-time check in Update.
            removedBuyMenuItem = false;
        }
        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MainMenuScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            // Every lookup casts the result of GetService directly to the service interface.
            backgroundMusicPlaybackService =
                (IBackgroundMusicPlaybackService)ScreenManager.Game.Services.GetService(
                typeof(IBackgroundMusicPlaybackService));

            trialService =
                    (ITrialService)ScreenManager.Game.Services.GetService(
                        typeof(ITrialService));

            highScoreService =
                (IHighScoreService)ScreenManager.Game.Services.GetService(
                typeof(IHighScoreService));

            loggedInGamerService =
                (ILoggedInGamerService)ScreenManager.Game.Services.GetService(
                typeof(ILoggedInGamerService));

            scoreSharingService =
                (Scores.IHighScoreSharingService)ScreenManager.Game.Services.GetService(
                typeof(Scores.IHighScoreSharingService));

            // The services are fetched before base.LoadContent runs.
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update runs first, so IsActive below reflects this frame's focus and
            // transition state.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {
                if (!trialService.IsTrialMode && !removedBuyMenuItem)
                {
                    // The selection is reset because removing an entry shrinks the list. For
                    // example, with exit selected at index 7, only indices 0 to 6 remain after the
                    // removal.
                    SelectedEntry = 0;
                    MenuEntries.Remove(buyMenuEntry);
                    removedBuyMenuItem = true;

                    // A connection is started only when one is possible and none is open or in
                    // progress. Because this sits inside the one-time block, each screen instance
                    // tries at most once.
                    if (scoreSharingService.CanConnectToService(ActiveGameInputMapper.PlayerIndex) &&
                        !scoreSharingService.ConnectedToService &&
                        !scoreSharingService.ConnectingToService)
                    {
                        scoreSharingService.ConnectToService();
                    }
                }

                // Called on every frame in which the menu is active, not just once.
                backgroundMusicPlaybackService.StartBackgroundMusic("Music\\musicformedia-asteroids");
            }
        }

        #region Handle Input

        void PlayTutorialMenuEntrySelected(object sender, EventArgs e)
        {
            // Unlike the other modes, the tutorial receives the high score service itself, by
            // reference, and has no trial check.
            LoadingScreen.Load(ScreenManager, true,
                               new GameplayScreen(
                                   new TutorialGameRules(ref highScoreService)));
        }

        void PlayMeteorSwarmGameModeMenuEntrySelected(object sender, EventArgs e)
        {
            // Meteor Swarm has no trial check, so it is the mode that can be played in trial mode.
            LoadingScreen.Load(ScreenManager,
                               true,
                               new GameplayScreen(
                                new MeteorSwarmGameRules(
                                    highScoreService.LocalHighScoreCollection.GetHighScoreTableForMode(
                                    GameConstants.METEOR_SWARM_MODE_NAME),
                                    GameConstants.STARTING_NUMBER_OF_LIVES,
                                    GetGamerTagForSignedInPlayer())));
        }

        void PlayClassicGameModeMenuEntrySelected(object sender, EventArgs e)
        {
            // Trial and able to buy shows the not-in-trial box, whose Accept leads to the buy
            // handler. Trial and unable to buy shows the not-permitted box. Anything else starts
            // the game.
            if (trialService.IsTrialMode && trialService.CanPurchaseContent(ActiveGameInputMapper.PlayerIndex))
            {
                DisplayNotAvailableInTrialAlertBox();
            }
            else if (trialService.IsTrialMode && !trialService.CanPurchaseContent(ActiveGameInputMapper.PlayerIndex))
            {
                DisplayNotPermittedToBuyFullVersionAlertBox();
            }
            else
            {
                LoadingScreen.Load(ScreenManager,
                   true,
                   new GameplayScreen(
                    new ClassicGameRules(
                        highScoreService.LocalHighScoreCollection.GetHighScoreTableForMode(
                        GameConstants.CLASSIC_MODE_NAME),
                        GameConstants.STARTING_NUMBER_OF_LIVES,
                        GetGamerTagForSignedInPlayer())));
            }
        }

        void PlaySurvivalGameModeMenuEntrySelected(object sender, EventArgs e)
        {
            // The same three-way trial decision as Classic, with the Survival table and rules.
            if (trialService.IsTrialMode && trialService.CanPurchaseContent(ActiveGameInputMapper.PlayerIndex))
            {
                DisplayNotAvailableInTrialAlertBox();
            }
            else if (trialService.IsTrialMode && !trialService.CanPurchaseContent(ActiveGameInputMapper.PlayerIndex))
            {
                DisplayNotPermittedToBuyFullVersionAlertBox();
            }
            else
            {
                LoadingScreen.Load(ScreenManager,
                   true,
                   new GameplayScreen(
                   new SurvivalGameRules(
                       highScoreService.LocalHighScoreCollection.GetHighScoreTableForMode(
                       GameConstants.SURVIVAL_MODE_NAME),
                       GameConstants.STARTING_NUMBER_OF_LIVES,
                       GetGamerTagForSignedInPlayer())));
            }
        }

        void OptionsMenuEntrySelected(object sender, EventArgs e)
        {
            // Adds the options screen on top of this menu rather than replacing it.
            ScreenManager.AddScreen(new OptionsMenuScreen());
        }
        void highScoresMenuEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new DisplayHighScoresScreen());
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void ExitMenuEntrySelected(object sender, EventArgs e)
        {
            // The game does not exit here; exiting waits for the box's Accepted event.
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(UIScreenStrings.MainMenuQuitConfirmation);

            confirmExitMessageBox.Accepted +=
                new EventHandler<EventArgs>(ConfirmExitMessageBoxAccepted);

            ScreenManager.AddScreen(confirmExitMessageBox);
        }

        void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
        {
            // In a trial that can still be bought, accepting the exit box opens the purchase
            // screen instead, and the game keeps running.
            if (trialService.IsTrialMode && trialService.CanPurchaseContent(ActiveGameInputMapper.PlayerIndex))
            {
                ScreenManager.AddScreen(new ShowPurchaseScreen());
            }
            else
            {
                // Stop background music before exiting the game
                backgroundMusicPlaybackService.StopBackgroundMusic();

                // Exit is requested only after the background music has been stopped.
                ScreenManager.Game.Exit();
            }
        }

        void BuyFullVersionMenuEntrySelected(object sender, EventArgs e)
        {
            // This handler is also the Accepted handler of the not-in-trial box, so buying can
            // start from there as well.
            if (trialService.CanPurchaseContent(ActiveGameInputMapper.PlayerIndex))
            {
                trialService.ShowMarketplace(ActiveGameInputMapper.PlayerIndex);
            }
            else
            {
                DisplayNotPermittedToBuyFullVersionAlertBox();
            }
        }

        private void DisplayNotAvailableInTrialAlertBox()
        {
            List<String> alertText = new List<String>();
            alertText.Add(UIScreenStrings.MainMenuScreenNotAvailableInTrialLine1);
            alertText.Add(UIScreenStrings.MainMenuScreenNotAvailableInTrialLine2);

            MessageBoxScreen backToMainMenu = new MessageBoxScreen(ref alertText);

            // Accepting this box sends the player into the buy flow.
            backToMainMenu.Accepted +=
                new EventHandler<EventArgs>(BuyFullVersionMenuEntrySelected);

            ScreenManager.AddScreen(backToMainMenu);
        }

        private void DisplayNotPermittedToBuyFullVersionAlertBox()
        {
            List<String> alertText = new List<String>();
            alertText.Add(UIScreenStrings.MainMenuScreenNotPermittedToBuyLine1);
            alertText.Add(UIScreenStrings.MainMenuScreenNotPermittedToBuyLine2);

            // An alert box with no handlers attached, so it only informs the player.
            AlertBoxScreen notPermittedAlert = new AlertBoxScreen(ref alertText);

            ScreenManager.AddScreen(notPermittedAlert);
        }

        private string GetGamerTagForSignedInPlayer()
        {
            return "";
        }

        #endregion
    }
}

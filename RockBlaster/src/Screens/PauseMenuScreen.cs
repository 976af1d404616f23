/*
 * Provides a popup menu with three entries (resume, help and options, quit) that sits over the
 * running game. Resume closes the menu through the base cancel handler, and help and options
 * stacks an options screen on top. Quit stacks a confirmation box, and only its acceptance stops
 * the music and loads a fresh background, attract and main menu set. The music service is fetched
 * in LoadContent, so the quit path depends on LoadContent having run first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using XELibrary;
using XELibrary.ScreenManager;

namespace RockBlaster.Screens
{
    /// <summary>
    /// Implements the popup menu that gets triggered during the play of the game.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Fields
        /// <summary>
        /// Fetched from the game services in LoadContent and used only when a quit is confirmed.
        /// </summary>
        IBackgroundMusicPlaybackService backgroundMusicPlaybackService;
        #endregion Fields

        #region Initialization
        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen() :
            base(UIScreenStrings.PausedTitle)
        {
            // Marked as a popup so the screen beneath stays visible.
            IsPopup = true;

            MenuEntry resumeMenuEntry = new MenuEntry(UIScreenStrings.PausedResume);
            MenuEntry helpAndOptionsMenuEntry = new MenuEntry(UIScreenStrings.MainMenuHelpAndOptions);
            MenuEntry quitGameMenuEntry = new MenuEntry(UIScreenStrings.PausedQuitGame);

            // Resume reuses the base menu's cancel handling, so selecting it behaves like backing
            // out of the menu.
            resumeMenuEntry.Selected += OnCancel;
            helpAndOptionsMenuEntry.Selected += HelpAndOptionsMenuEntrySelected;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            MenuEntries.Add(resumeMenuEntry);
            MenuEntries.Add(helpAndOptionsMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            // The screen manager is available here but not in the constructor, so the lookup has
            // to wait until LoadContent.
            backgroundMusicPlaybackService = (IBackgroundMusicPlaybackService)ScreenManager.Game.Services.GetService(typeof(IBackgroundMusicPlaybackService));
        }

        #endregion Initialization

        #region Handle Input
        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, EventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(UIScreenStrings.PausedQuitConfirmation);

            // The quit runs only on Accepted; dismissing the box leaves the pause menu in place.
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox);
        }
        /// <summary>
        /// Opens the options screen.
        /// </summary>
        void HelpAndOptionsMenuEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen());
        }

        /// <summary>
        /// Quit the game on confirmation.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, EventArgs e)
        {
            // Music stops first, then LoadingScreen.Load exits every current screen, including
            // this one and the game, and shows the menu set after a slow-load message.
            backgroundMusicPlaybackService.StopBackgroundMusic();
            LoadingScreen.Load(ScreenManager, true, new BackgroundScreen(), new AttractScreen(), new MainMenuScreen());
        }
        #endregion Handle Input
    }
}

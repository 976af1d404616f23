#region File Description
//-----------------------------------------------------------------------------
// OptionsMenuScreen.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using XELibrary;
using XELibrary.ScreenManager;
using ThraeX.Input;

#endregion

namespace RockBlaster.Screens
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        private MenuEntry helpMenuEntry;
        private MenuEntry videoMenuEntry;
        private MenuEntry creditsMenuEntry;
        private MenuEntry audioMenuEntry;

        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen()
            : base(UIScreenStrings.MainMenuHelpAndOptions)
        {
            //
            //Add menu entries
            //
            this.helpMenuEntry = new MenuEntry(UIScreenStrings.HelpAndOptionsHowToPlay);
            this.helpMenuEntry.Selected += HelpMenuEntrySelected;
            MenuEntries.Add(this.helpMenuEntry);

            this.videoMenuEntry = new MenuEntry(UIScreenStrings.HelpAndOptionsVideoOptions);
            this.videoMenuEntry.Selected += VideoMenuEntrySelected;
            MenuEntries.Add(this.videoMenuEntry);

            this.audioMenuEntry = new MenuEntry(UIScreenStrings.HelpAndOptionsAudioOptions);
            this.audioMenuEntry.Selected += AudioMenuEntrySelected;
            MenuEntries.Add(this.audioMenuEntry);
            
            this.creditsMenuEntry = new MenuEntry(UIScreenStrings.HelpAndOptionsCredits);
            this.creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            MenuEntries.Add(this.creditsMenuEntry);


            MenuEntry backButton = new MenuEntry(UIScreenStrings.MenuBack);
            backButton.Selected += OnCancel;
            MenuEntries.Add(backButton);
        }

        /// <summary>
        /// Event handler for the Help entry.
        /// </summary>
        void HelpMenuEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new HowToPlayScreen());
        }

        /// <summary>
        /// Event handler for the Credits entry.
        /// </summary>
        void CreditsMenuEntrySelected(object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new CreditsScreen());
        }

        /// <summary>
        /// Event handler for the video config entry
        /// </summary>
        void VideoMenuEntrySelected (object sender, EventArgs e)
        {
            // Passes the configuration and graphics services straight from the game's service
            // container.
            ScreenManager.AddScreen(new VideoScreen((IGameConfigurationService)ScreenManager.Game.Services.GetService(typeof(IGameConfigurationService)),
                (IGraphicsDeviceManager)ScreenManager.Game.Services.GetService(typeof(IGraphicsDeviceManager))));
        }

        /// <summary>
        /// Event handler for the audio options entry
        /// </summary>
        void AudioMenuEntrySelected (object sender, EventArgs e)
        {
            ScreenManager.AddScreen(new AudioOptionsScreen());
        }

    }
}

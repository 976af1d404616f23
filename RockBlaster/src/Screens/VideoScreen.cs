using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;
using XELibrary.ScreenManager;

namespace RockBlaster.Screens
{
    /// <summary>
    /// Video Settings menu screen.  Wires up fullscreen options to the game configuration
    /// </summary>
    class VideoScreen : MenuScreen
    {
        IGameConfigurationService gameConfigurationService;
        GraphicsDeviceManager graphicsDeviceManager;

        /// <summary>
        /// The values run in menu order and FullScreenMenuEntrySelected cycles by incrementing, so
        /// No must stay the last value and Yes must stay zero.
        /// </summary>
        enum FullScreenOptions
        {
            Yes = 0,
            No = 1
        };

        FullScreenOptions fullscreenOption;

        MenuEntry fullscreenMenuEntry;        
        bool waitingForSave;

        public VideoScreen(IGameConfigurationService gameConfigurationService, IGraphicsDeviceManager graphicsDeviceManager) : base(UIScreenStrings.HelpAndOptionsVideoOptions)
        {
            waitingForSave = false;
            fullscreenMenuEntry = new MenuEntry(UIScreenStrings.VideoOptionsFullScreen);

            MenuEntry applyMenuEntry = new MenuEntry(UIScreenStrings.MenuApply);
            MenuEntry backMenuEntry = new MenuEntry(UIScreenStrings.MenuBack);
            
            fullscreenMenuEntry.Selected += new EventHandler<EventArgs>(FullScreenMenuEntrySelected);
            applyMenuEntry.Selected += new EventHandler<EventArgs>(ApplyVideoSettings);
            backMenuEntry.Selected += new EventHandler<EventArgs>(OnCancel);
            
            MenuEntries.Add(fullscreenMenuEntry);
            MenuEntries.Add(applyMenuEntry);
            MenuEntries.Add(backMenuEntry);
                        
            this.gameConfigurationService = gameConfigurationService;
            // The cast means the manager passed in must be the concrete GraphicsDeviceManager, or
            // construction throws InvalidCastException.
            this.graphicsDeviceManager = (GraphicsDeviceManager)graphicsDeviceManager;

            fullscreenOption = gameConfigurationService.GameConfiguration.Fullscreen ?
                                FullScreenOptions.Yes : FullScreenOptions.No;            

            SetMenuItemLabels();
        }
        
        /// <summary>
        /// Fills in the latest values for the menu setting entries.
        /// </summary>
        void SetMenuItemLabels()
        {
            // The enum name itself becomes the visible label text, so renaming a value changes
            // what the player sees.
            fullscreenMenuEntry.Text = string.Format("{0}{1}",
                UIScreenStrings.VideoOptionsFullScreen, fullscreenOption);
        }

        /// <summary>
        /// Changes the full screen setting.
        /// </summary>
        void FullScreenMenuEntrySelected(object sender, EventArgs e)
        {
            // Stepping past No wraps back to Yes, so selecting the entry toggles between the two
            // values.
            fullscreenOption++;

            if (fullscreenOption > FullScreenOptions.No)
                fullscreenOption = FullScreenOptions.Yes;

            SetMenuItemLabels();
        }

        /// <summary>
        /// Applies the video setting and goes back to the Help and Options screen.
        /// </summary>
        void ApplyVideoSettings(object sender, EventArgs e)
        {
            // Change all of the parameters                
                gameConfigurationService.GameConfiguration.Fullscreen = (fullscreenOption == FullScreenOptions.Yes ? true : false);                            
                // The device mode is taken from the stored configuration, so the screen and the
                // saved setting always agree after Apply.
                graphicsDeviceManager.IsFullScreen = gameConfigurationService.GameConfiguration.Fullscreen;               
                graphicsDeviceManager.ApplyChanges();

            // Update reads this flag to exit once the saving screen is gone and this screen
            // becomes active again.
            waitingForSave = true;

            // Add a new saving screen to avoid sudden transition from video options back to help and options.
            ScreenManager.AddScreen(new LoadingBoxScreen(LoadingBoxMode.SAVE_CONFIG));            
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // We need the to wait while our configuration is saved before we return to the Help and Options screen.
            if (this.IsActive && waitingForSave)
            {
                ExitScreen();
            }
        }
    }
}

#region File Description
//-----------------------------------------------------------------------------
// MenuScreen.cs
//-----------------------------------------------------------------------------
#endregion

#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;
using XELibrary.ScreenManager;
using ThraeX.Input;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace RockBlaster.Screens
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry, or cancel to back out of the screen.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        #region Fields

        /// <summary>
        /// Order of this list is the on-screen order and the index used by selectedEntry.
        /// </summary>
        private readonly List<MenuEntry> menuEntries = new List<MenuEntry>();

        private int selectedEntry;
        private readonly string menuTitle;
        private Vector2 menuTitleLocation = new Vector2();
        private Vector2 menuTitleShadow = new Vector2();
        private Rectangle titleSafeArea;

        private IAudioManager audioManager;
        private IGameConfigurationService gameConfigurationService;

        private IControllerService controllerService;
        private GameInputMapper activeGameInputMapper;

        #endregion

        #region Properties


        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// Gets the AudioManager for this game screen.
        /// </summary>
        protected IAudioManager AudioManager
        {
            get { return audioManager; }
        }

        /// <summary>
        /// Gets the Game Configuration Service.
        /// </summary>
        protected IGameConfigurationService GameConfigurationService
        {
            get { return gameConfigurationService; }
        }

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            // Half a second each way drives TransitionPosition and TransitionAlpha used in Draw.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            //
            // Get useful services
            //
            controllerService = (IControllerService)ScreenManager.Game.Services.GetService(typeof(IControllerService));
            // May be null when no controller is active; HandleInput then ignores all input.
            activeGameInputMapper = controllerService.GetActiveGameInputMapper();


            IViewportConfigurationService vcService = (IViewportConfigurationService)ScreenManager.Game.Services.GetService(typeof(IViewportConfigurationService));
            // All menu layout is kept inside the title-safe area of the default viewport.
            titleSafeArea = Utility.GetTitleSafeArea(vcService.DefaultViewport);

            menuTitleLocation = Utility.GetFontPositionFor(titleSafeArea, ScreenManager.DefaultTitleFont, menuTitle, TextAnchor.Center, GameConstants.DEFAULT_MENU_SCREEN_FONT_SCALE);

            this.audioManager = (IAudioManager)ScreenManager.Game.Services.GetService(typeof(IAudioManager));

            this.gameConfigurationService = (IGameConfigurationService)ScreenManager.Game.Services.GetService(typeof(IGameConfigurationService));


        }
        #endregion

        #region Handle Input

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput()
        {
            // Up and down wrap around the list; holding a direction repeats once the hold time
            // reaches the threshold, and the reset restarts that timer.
            if (this.activeGameInputMapper == null)
            {
                //Nothing we can do without a controller...
                return;
            }

            // Move to the previous menu entry?
            if (activeGameInputMapper.MenuUpTap || activeGameInputMapper.MenuUpTime >= GameConstants.TIME_BEFORE_NEXT_MENU_CHANGE)
            {
                // An empty menu wraps to -1 here, which makes the entry lookups below fail.
                selectedEntry--;

                if (selectedEntry < 0)
                {
                    selectedEntry = menuEntries.Count - 1;
                }

                AudioManager.PlaySound("lyden-ggui07");

                activeGameInputMapper.ResetMenuPresses();
            }
            // Move to the next menu entry?
            else if (activeGameInputMapper.MenuDownTap || activeGameInputMapper.MenuDownTime >= GameConstants.TIME_BEFORE_NEXT_MENU_CHANGE)
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                {
                    selectedEntry = 0;
                }

                AudioManager.PlaySound("lyden-ggui07");

                activeGameInputMapper.ResetMenuPresses();
            }


            // Change Value of currently selected menu entry to the left or right?
            if (activeGameInputMapper.MenuLeftTap || activeGameInputMapper.MenuLeftTime >= GameConstants.TIME_BEFORE_NEXT_MENU_CHANGE)
            {
                //Only play the click sound for user interaction with some controls, not all (we don't want a click sound
                //for the music volume control).
                if (MenuEntries[selectedEntry].HasDecrementedEvent)
                {
                    AudioManager.PlaySound("lyden-ggui07");
                }

                OnDecrement(selectedEntry);
                activeGameInputMapper.ResetMenuPresses();
            }
            else if (activeGameInputMapper.MenuRightTap || activeGameInputMapper.MenuRightTime >= GameConstants.TIME_BEFORE_NEXT_MENU_CHANGE)
            {
                //Only play the click sound for user interaction with some controls, not all (we don't want a click sound
                //for the music volume control).
                if (MenuEntries[selectedEntry].HasIncrementedEvent)
                {
                    AudioManager.PlaySound("lyden-ggui07");
                }

                OnIncrement(selectedEntry);
                activeGameInputMapper.ResetMenuPresses();
            }


            // Accept or cancel the menu?
            if (activeGameInputMapper.MenuAccept)
            {
                // Accept plays its sound only for entries with a Selected handler, but
                // OnSelectEntry always runs.
                if (MenuEntries[selectedEntry].HasSelectedEvent)
                {
                    AudioManager.PlaySound("lyden-ggui03");
                }

                OnSelectEntry(selectedEntry);
            }
            else if (activeGameInputMapper.MenuCancel)
            {
                // Cancel is checked only when accept is not pressed in the same frame.
                AudioManager.PlaySound("lyden-ggui03-reverse");
                OnCancel();
            }
        }

        #endregion Handle Input

        #region Protected Properties and Virtual / Protected Event handling

          protected GameInputMapper ActiveGameInputMapper { get { return this.activeGameInputMapper; } }
      
            protected int SelectedEntry { get { return this.selectedEntry; } set { this.selectedEntry = value; } }

            /// <summary>
            /// Handler for when the user has chosen a menu entry.
            /// </summary>
            protected virtual void OnSelectEntry(int entryIndex)
            {
                menuEntries[entryIndex].OnSelectEntry();
            }

            /// <summary>
            /// Handler for when the user changes a menu entry's value
            /// by pressing left or right
            /// </summary>
            protected virtual void OnIncrement(int entryIndex)
            {
                menuEntries[entryIndex].OnIncrement();
            }

            /// <summary>
            /// Handler for when the user changes a menu entry's value
            /// by pressing left or right
            /// </summary>
            protected virtual void OnDecrement(int entryIndex)
            {
                menuEntries[entryIndex].OnDecrement();
            }

            /// <summary>
            /// Handler for when the user has cancelled the menu.
            /// </summary>
            protected virtual void OnCancel()
            {
                ExitScreen();
            }


            /// <summary>
            /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
            /// </summary>
            protected void OnCancel(object sender, EventArgs e)
            {
                OnCancel();
            }

        #endregion Protected Properties and Virtual / Protected Event handling


        #region Update and Draw


        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Only the focused screen highlights an entry.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Dims the screens beneath to two thirds of the current fade.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont titleFont = ScreenManager.DefaultTitleFont;
            SpriteFont textFont = ScreenManager.DefaultTextFont;

            // Uses the height of a sample string per entry to centre the block vertically; actual
            // entry heights are added in the loop.
            float totalMenuHeight = menuEntries.Count * textFont.MeasureString("Hello").Y;
            
            Vector2 firstMenuEntryPosition = new Vector2();
            firstMenuEntryPosition.X = titleSafeArea.X;
            firstMenuEntryPosition.Y = titleSafeArea.Y + (titleSafeArea.Height - totalMenuHeight) / 2.0f;
            
            
            //
            // Use transtions to draw the menu entries and header text
            //
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                transitionOffset *= -256;
            else
                transitionOffset *= +512;


            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Draw each menu entry in turn.
            MenuEntry menuEntry;
            Vector2 position;
            int j;

            for (j = 0; j < menuEntries.Count; j++)
            {
                menuEntry = menuEntries[j];
                // Each entry is centred horizontally in the safe area, then shifted by the
                // transition offset.
                position.X = titleSafeArea.X + (titleSafeArea.Width - textFont.MeasureString(menuEntry.Text).X) / 2 + transitionOffset;
                position.Y = firstMenuEntryPosition.Y;

                // Check if the menu entry is selected?
                bool isSelected = IsActive && (j == selectedEntry);

                menuEntry.Draw(this, position, 1f, isSelected, gameTime);
                
                firstMenuEntryPosition.Y += menuEntry.GetHeight(this);
            }
            //
            // Make the menu title slide into place too
            //
            Color headerColor = new Color( 192, 192, 192, TransitionAlpha);
            // Shadow alpha is half the header alpha so it fades together with the text.
            Color shadowColor = new Color( GameConstants.TEXT_SHADOW_COLOR, TransitionAlpha / 2);

            // The title moves the opposite way to the entries, rising as they slide.
            menuTitleLocation.Y = titleSafeArea.Y - transitionOffset;
                
            //Draw shadow first
            menuTitleShadow = Vector2.Add(menuTitleLocation, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);
            
            spriteBatch.DrawString(titleFont, menuTitle, menuTitleShadow, 
                shadowColor, 0, Vector2.Zero, GameConstants.DEFAULT_MENU_SCREEN_FONT_SCALE, SpriteEffects.None, 0);
            
            //Draw actual menu
            spriteBatch.DrawString(titleFont, menuTitle, menuTitleLocation,
                headerColor, 0, Vector2.Zero, GameConstants.DEFAULT_MENU_SCREEN_FONT_SCALE, SpriteEffects.None, 0);

            spriteBatch.End();
            
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Diagnostics;

namespace XELibrary.ScreenManager
{
    /// <summary>
    /// This class is responsible for managing the screens that make up
    /// the entire game. Each screen is responsible for drawing its own content,
    /// and responding appropriately to player input. The ScreenManager
    /// makes sure each screen is visible, and only active screens receive input. 
    /// This is an entire game state machine - each gamestate is managed by its
    /// associated screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        #region Fields
        
        /// <summary>
        /// Ordered bottom to top: the last entry is the topmost screen, so Update walks from the
        /// end of the list and Draw from the start.
        /// </summary>
        private List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// Reused on every Update rather than reallocated. RemoveScreen also removes from it, so a
        /// screen removed during the walk is not updated later in the same frame.
        /// </summary>
        private List<GameScreen> screensToUpdate = new List<GameScreen>();

        SpriteBatch spriteBatch;
        Texture2D blankTexture;

        /// <summary>
        /// Stays false while base.Initialize runs LoadContent. A screen added before Initialize is
        /// loaded once, by the LoadContent loop. A screen added afterwards is loaded by AddScreen.
        /// </summary>
        private bool isInitialized;
        // Helpers for collecting asset paths. For retrieving the assets, you should
        // use the content manager property.
        private string titleFontPath;
        private string textFontPath;
        private string exceptionFontPath;
        private string xboxControllerGlyphFontPath;
        // Font for general UI
        public SpriteFont DefaultTitleFont { get; private set; }
        public SpriteFont DefaultTextFont { get; private set; }
        public SpriteFont ExceptionTextFont { get; private set; }
        public SpriteFont XboxControllerGlyphFont { get; private set; }
        
        private bool traceEnabled;

        #endregion
        #region Properties

        
        /// <summary>
        /// A default SpriteBatch shared by all the screens. This saves
        /// each screen having to bother creating their own local instance.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch;}
        }


        /// <summary>
        /// If true, the manager prints out a list of all the screens
        /// each time it is updated. This can be useful for making sure
        /// everything is being added and removed at the right times.
        /// </summary>
        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }


        #endregion
        #region Initialization


        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game, string titleFontPath, string textFontPath, string exceptionTextFontPath,
            string xboxControllerGlyphFontPath)
            : base(game)
        {
            this.titleFontPath = titleFontPath;
            this.textFontPath = textFontPath;
            this.exceptionFontPath = exceptionTextFontPath;
            this.xboxControllerGlyphFontPath = xboxControllerGlyphFontPath;
        }


        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Set only after base.Initialize, so LoadContent has already handled every screen
            // present at that point and AddScreen does not load any of them a second time.
            isInitialized = true;
        }

        #endregion
        #region Content Management and Unloading


        protected override void LoadContent()
        {
            ContentManager content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);
            // This asset path is fixed, unlike the font paths, so the game's content must hold a
            // texture at this name.
            blankTexture = content.Load<Texture2D>("Textures\\blank");
            // The font paths come from the constructor and are only resolved here. A wrong path
            // fails at load time, not at construction.
            DefaultTitleFont = content.Load<SpriteFont>(titleFontPath);
            DefaultTextFont = content.Load<SpriteFont>(textFontPath);
            ExceptionTextFont = content.Load<SpriteFont>(exceptionFontPath);
            XboxControllerGlyphFont = content.Load<SpriteFont>(xboxControllerGlyphFontPath);

            // Tell each of the screens to load their content.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload their content.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        #endregion
        #region Update and Draw

        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            // Loop as long as there are screens waiting to be updated.
            bool otherScreenHasFocus = !this.Game.IsActive;
            // Starts false so the topmost screen is never told it is covered.
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                // Screens are taken from the copy, so a screen added during this walk is first
                // updated next frame.
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                try
                {
                    screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                    // Screens in TransitionOff or Hidden neither take input nor cover the screens
                    // below them.
                    if (screen.ScreenState == ScreenState.TransitionOn ||
                        screen.ScreenState == ScreenState.Active)
                    {
                        // If this is the first active screen we came across,
                        // give it a chance to handle input.
                        if (!otherScreenHasFocus)
                        {
                            screen.HandleInput();

                            // Once one screen has taken input, every screen below sees focus as
                            // taken. When the game window is inactive the flag starts true and no
                            // screen gets input.
                            otherScreenHasFocus = true;
                        }

                        // If this is an active non-popup, inform any subsequent
                        // screens that they are covered by it.
                        if (!screen.IsPopup)
                            coveredByOtherScreen = true;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }

            // Print debug trace?
            if (traceEnabled)
                TraceScreens();
        }


        /// <summary>
        /// Prints a list of all the screens, for debugging.
        /// </summary>
        private void TraceScreens()
        {
            List<string> screenNames = new List<string>();
            
            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

            Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }


        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Drawn bottom to top, so screens added later paint over earlier ones. Screens in
            // TransitionOff are still drawn.
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen)
        {
            // Assigned before LoadContent so the screen can reach the manager's SpriteBatch and
            // fonts while loading.
            screen.ScreenManager = this;
            // Cleared on every add, including when a previously exited screen is added again.
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                screen.LoadContent();
            }

            // Appended on top: next frame it is updated first and drawn last.
            screens.Add(screen);
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            // List.Remove does nothing for a screen not in the list, but UnloadContent above has
            // still been called on it.
            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            // Callers get a snapshot. Changing the array does not change the managed screens.
            return screens.ToArray();
        }


        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        /// <param name="alpha">Transparency : 0-255</param>
        public void FadeBackBufferToBlack(int alpha)
        {
            // The rectangle covers the current viewport's width and height, so in split screen
            // only the active viewport is darkened.
            Viewport viewport = GraphicsDevice.Viewport;
            
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Alpha is cast to byte, so in the default unchecked context values outside 0-255
            // wrap; for example, 256 gives 0.
            spriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color((byte)0, (byte)0, (byte)0, (byte)alpha));

            spriteBatch.End();
        }


        #endregion
    }
}

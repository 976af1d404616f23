#region Using Statements
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using RockBlaster.Scores;
using XELibrary;
using XELibrary.ScreenManager;
using ThraeX.Storage;
#endregion

namespace RockBlaster.Screens
{
    /// <summary>
    /// A Game Screen that displays information that attracts the player to the game.
    /// This screen is displayed when the game first starts.
    /// </summary>
    class AttractScreen : ContentScreen
    {
        #region Fields

        // is the guide visible?
        bool guideIsVisible;

        // Variables used for screens's content
        ContentManager content;
        SpriteBatch spriteBatch;
        Color titleImagesColour;
        Texture2D titleAsteroidImage;
        Vector2 titleAsteroidImageLocation;
        Texture2D titleTextImage;
        Vector2 titleTextImageLocation;

        // logged in gamertag
        private ILoggedInGamerService loggedInGamerService;

        // my sharing
        private IStorageService storageService;
        private IHighScoreService highScoreService;
        private IGameConfigurationService gameConfigurationService;
        private IHighScoreSharingService highScoreSharingService;

        /// <summary>
        /// With playerPressedStart, this makes one start press act in two steps. The first Update
        /// pushes the loading box. A later Update, once this screen is active again, connects to
        /// score sharing and opens the menu.
        /// </summary>
        bool loadingDataScreenActivated;
        bool playerPressedStart;


        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public AttractScreen() : base("")
        {           
            // set transition on and off times
            TransitionOnTime = TimeSpan.FromSeconds(0.5f);
            // Titles fade in and out over half a second each way. Draw ties both the fade alpha
            // and the rise of the title text to this transition.
            TransitionOffTime = TimeSpan.FromSeconds(0.5f);
            playerPressedStart = false;
            loadingDataScreenActivated = false;
        }        


        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            // call the baseclass
            base.LoadContent();

            // content for the screen
            if (content == null)
            {
                // The content manager is created only once, so a repeated LoadContent reuses it
                // instead of creating a second one.
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            // load the title level
            titleAsteroidImage = content.Load<Texture2D>("Textures\\MeteorSwarmTitleAsteroids");
            // Both title images are centred in the title-safe area. Draw later overwrites the text
            // image's Y position every frame, so its centred Y only matters until the first Draw.
            titleAsteroidImageLocation = XELibrary.Utility.GetTexturePositionFor(this.TitleSafeArea, titleAsteroidImage, TextAnchor.Center, 1.0f);

            titleTextImage = content.Load<Texture2D>("Textures\\MeteorSwarmTitleText");
            titleTextImageLocation = XELibrary.Utility.GetTexturePositionFor(this.TitleSafeArea, titleTextImage, TextAnchor.Center, 1.0f);

            // All content strings on this screen become the press-start prompt.
            ReplaceAllContentStringsWith(UIScreenStrings.AttractScreenPressStartToPlay);

            // start background music
            IBackgroundMusicPlaybackService bgMusicPlaybackservice = (IBackgroundMusicPlaybackService)ScreenManager.Game.Services.GetService(typeof(IBackgroundMusicPlaybackService));
            // Background music starts from the title screen, so it is already playing when the
            // menu opens.
            bgMusicPlaybackservice.StartBackgroundMusic("Music\\musicformedia-asteroids");

            // The services are fetched by interface type and cast straight away, so each one must
            // be registered in Game.Services before this screen loads.
            loggedInGamerService = (ILoggedInGamerService)ScreenManager.Game.Services.GetService(typeof(ILoggedInGamerService));
            storageService = (IStorageService)ScreenManager.Game.Services.GetService(typeof(IStorageService));
            highScoreService = (IHighScoreService)ScreenManager.Game.Services.GetService(typeof(IHighScoreService));
            gameConfigurationService = (IGameConfigurationService)ScreenManager.Game.Services.GetService(typeof(IGameConfigurationService));
            highScoreSharingService = (IHighScoreSharingService)ScreenManager.Game.Services.GetService(typeof(IHighScoreSharingService));
            
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, changing the screen state as necessary.
        /// </summary>
        public override void HandleInput()
        {
            // do nothing if we are not the active screen or start has already been pressed
            if (IsActive && !playerPressedStart)
            {
                // Input only raises a flag here. The screen change happens in Update, which also
                // checks that the guide is not visible.
                if (ControllerService.WasGameStartInputActionTriggered())
                {
                    playerPressedStart = true;
                }
            }
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Allows the screen to run logic, such as updating the transition position.
        /// Unlike HandleInput, this method is called regardless of whether the screen
        /// is active, hidden, or in the middle of a transition.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // call the base
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // go to the main menu if the user pressed start
            if (IsActive && !guideIsVisible && playerPressedStart)
            {
                // load the players saved settings before going to the menu for the first time
                // available only in menu screen.
                if (!loadingDataScreenActivated)
                {
                    // The flag is set before the loading box is added, so the following Updates
                    // take the else branch and never push a second loading box.
                    loadingDataScreenActivated = true;
                    ScreenManager.AddScreen(new LoadingBoxScreen(LoadingBoxMode.LOAD_ALL));
                }
                else
                {
                    // The connection is started only when the active input mapper's player is
                    // allowed to connect and no connection is open or in progress. Reaching the
                    // menu more than once therefore does not start a parallel connection.
                    if (highScoreSharingService.CanConnectToService(ControllerService.GetActiveGameInputMapper().PlayerIndex) &&
                        (!highScoreSharingService.ConnectedToService && !highScoreSharingService.ConnectingToService))
                        highScoreSharingService.ConnectToService();

                    ScreenManager.AddScreen(new MainMenuScreen());
                    // Clearing the flag means a return to this screen needs a fresh start press.
                    // loadingDataScreenActivated stays true, so later presses skip the loading box
                    // and go straight to the menu.
                    playerPressedStart = false;
                }
            }
        }


        /// <summary>
        /// Draws the attract screen with fading titles
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Alpha follows the transition, so both title images fade together with the screen.
            this.titleImagesColour = new Color(255, 255, 255, TransitionAlpha);

            spriteBatch = ScreenManager.SpriteBatch;

            // work out how far up to move the title text based on transition position
            float yLocationMover = (float)Math.Pow(TransitionPosition, 2) * 100;
            // The text is placed relative to the asteroid image, raised by TransitionPosition
            // squared times 100. At position 0 the offset is 0. At 0.5 it is 25 pixels higher, and
            // at 1 it is 100 pixels higher, so the rise speeds up towards the end of the
            // transition.
            this.titleTextImageLocation.Y = titleAsteroidImageLocation.Y - yLocationMover;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // render the primary title sprite
            spriteBatch.Draw(titleAsteroidImage, titleAsteroidImageLocation, titleImagesColour);
            spriteBatch.Draw(titleTextImage, titleTextImageLocation, titleImagesColour);

            spriteBatch.End();

            // The base draw runs after the title sprites, so the content strings are drawn on top
            // of them.
            base.Draw(gameTime);
        }


        #endregion
    }
}

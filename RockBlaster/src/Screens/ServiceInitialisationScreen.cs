#region Using Statements
using System.IO;
using Microsoft.Xna.Framework;
using XELibrary;
using XELibrary.ScreenManager;
using ThraeX.Input;
using ThraeX.Platform;
using ThraeX.Storage;
using RockBlaster.Scores;
#endregion

namespace RockBlaster.Screens
{
    /// <summary>
    /// Runs once at start-up, behind the loading screen: creates and registers the services the
    /// other screens fetch from Game.Services, then loads the background and attract screens.
    /// </summary>
    class ServiceInitialisationScreen : GameScreen
    {
        #region Fields

        private Game game;
        private GraphicsDeviceManager graphics;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public ServiceInitialisationScreen(Game game, GraphicsDeviceManager graphics)
        {
            this.game = game;
            this.graphics = graphics;
        }

        /// <summary>
        /// Creates and registers the services. The graphics device exists by now, which the
        /// viewport configuration needs.
        /// </summary>
        public override void LoadContent()
        {
            StorageService storageService = new StorageService(this.game);
            this.game.Services.AddService(typeof(IStorageService), storageService);

            ITrialService trialService = new TrialService();
            this.game.Services.AddService(typeof(ITrialService), trialService);

            AudioManager audioManager = new AudioManager(this.game,
                Path.Combine("Content", "Audio", "MeteorSwarm.xgs"),
                Path.Combine("Content", "Audio", "MeteorSwarm.xwb"),
                Path.Combine("Content", "Audio", "MeteorSwarm.xsb"));
            this.game.Components.Add(audioManager);
            this.game.Services.AddService(typeof(IAudioManager), audioManager);

            this.game.Services.AddService(typeof(IGameObjectRenderer), new GameObjectRenderer(this.game));
            this.game.Services.AddService(typeof(IGameObjectCollisionService), new GameObjectCollisionService());
            this.game.Services.AddService(typeof(IRandomNumberService), new RandomNumberService());

            // One player: a single viewport over the whole screen.
            ViewportConfigurationService viewportConfigurationService = new ViewportConfigurationService(this.graphics);
            viewportConfigurationService.CreateViewports(1);
            this.game.Services.AddService(typeof(IViewportConfigurationService), viewportConfigurationService);

            // The configuration also answers the mappers' key look-ups (GameInputMapper.GetKeyForAction).
            GameConfigurationService gameConfigurationService = new GameConfigurationService(storageService);
            this.game.Services.AddService(typeof(IGameConfigurationService), gameConfigurationService);
            this.game.Services.AddService(typeof(IKeyMappingService), gameConfigurationService);
            this.game.Services.AddService(typeof(ILoggedInGamerService), new LoggedInGamerService());

            IHighScoreService highScoreService = new HighScoreService(GameConstants.ENTRIES_IN_HIGH_SCORE_LIST,
                GameConstants.HIGH_SCORE_LIST_FILE, storageService);
            this.game.Services.AddService(typeof(IHighScoreService), highScoreService);

            // Score sharing connects only when the trial service allows it (see CanConnectToService).
            XboxLiveScoreSharingComponent scoreSharingComponent = new XboxLiveScoreSharingComponent(this.game);
            this.game.Components.Add(scoreSharingComponent);
            this.game.Services.AddService(typeof(IHighScoreSharingService),
                new XboxLiveHighScoreSharingService(highScoreService, trialService, scoreSharingComponent));
        }

        #endregion

        #region Update

        /// <summary>
        /// Hands over to the background and attract screens; LoadingScreen.Load exits this screen
        /// at once, as it has no transition off time.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            LoadingScreen.Load(ScreenManager, true, new BackgroundScreen(), new AttractScreen());
        }

        #endregion
    }
}

#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using XELibrary;
using XELibrary.ScreenManager;
using RockBlaster;
using RockBlaster.Screens;
using RockBlaster.Scores;
using RockBlaster.GameRules;
using ThraeX.Input;
#endregion

namespace RockBlaster
{
    /// <summary>
    /// Extended Edition Rock Blaster
    /// </summary>
    public class MeteorSwarm : Microsoft.Xna.Framework.Game
    {
        private GraphicsDeviceManager graphics;
        private ResolutionConfigurationService resolutionConfigurationService;
        
        private ScreenManager screenManager;

        public MeteorSwarm()
        {
            //
            // Standard setup for a XELibrary GameScreen-driven game...
            //
            this.graphics = new GraphicsDeviceManager(this);

            this.graphics.PreparingDeviceSettings += ConfigureDefaultAdapter;

            // Configure the XELibrary with the following optimum
            // screen resolution
            this.graphics.PreferredBackBufferWidth = GameConstants.TARGET_DISPLAY_WIDTH;
            this.graphics.PreferredBackBufferHeight = GameConstants.TARGET_DISPLAY_HEIGHT;

            // Applies the preferred 1280 by 720 back buffer before content loads.
            this.graphics.ApplyChanges();

            // Set the root content directory
            Content.RootDirectory = "Content";

            
        }

        /// <summary>
        /// XNA was failing to select the default adapter in some conditions - this method ensures that 
        /// the PrepareDeviceSettings is configured to use the default adapter in the graphics
        /// manager. Prevents the integrated Intel adapter being selected.
        /// </summary>
        private static void ConfigureDefaultAdapter(object sender, PreparingDeviceSettingsEventArgs eventArgs)
        {
            // Forces the default adapter whenever device settings are prepared.
            eventArgs.GraphicsDeviceInformation.Adapter = GraphicsAdapter.DefaultAdapter;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        protected override void Initialize()
        {
            //
            //Set up the Controller Handling
            //
            GameControllerUpdateComponent controllerUpdateComponent = new GameControllerUpdateComponent(this, typeof(MeteorSwarmInputMapper));
            this.Components.Add(controllerUpdateComponent);
            Services.AddService(typeof(IControllerService), controllerUpdateComponent);

            
            //
            // Need the content manager that we will pass to the XELibrary Services later
            //
            ContentManager contentManager = new ContentManager(Services, "Content");

            //
            // Background music service 
            //
            IBackgroundMusicPlaybackService backgroundMusicPlaybackService = new DefaultBackgroundMusicPlaybackService(contentManager);
            this.Services.AddService(typeof(IBackgroundMusicPlaybackService), backgroundMusicPlaybackService);


            this.resolutionConfigurationService = new ResolutionConfigurationService(this.graphics, 
                GraphicsAdapter.DefaultAdapter, GraphicsAdapter.DefaultAdapter.CurrentDisplayMode);


            Services.AddService(typeof(IResolutionConfigurationService), this.resolutionConfigurationService);

            //
            // Normal XELibrary startup
            //
            this.screenManager = new ScreenManager(this,
                GameConstants.TITLE_FONT_PATH,
                GameConstants.TEXT_FONT_PATH,
                GameConstants.EXCEPTION_FONT_PATH,
                GameConstants.XBOX_GLYPH_FONT_PATH);

            // Background loading is required here; otherwise the initialisation screen would run
            // modally on the same ScreenManager as the loading screen.
            LoadingScreen.Load(this.screenManager, true,
                new ServiceInitialisationScreen(this, this.graphics)); //NB - Setting "background" flag to be true here
                                                                        //is important / mandatory, otherwise it kicks off in a modal
                                                                        //fashion on the same ScreenManager as the loading screen.

            this.Components.Add(this.screenManager);

            base.Initialize();
        }
    }
}

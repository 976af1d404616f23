/*
 * A popup that shows a loading or saving message while it loads or saves high scores and game
 * configuration, optionally submitting one high score to a sharing service first. The mode chosen
 * by the constructor picks both the message and the operation. With storage enabled, Update mounts
 * title storage, queues the operation once on a thread-pool thread and waits for it to set
 * storageOperationComplete; it then applies the fullscreen and volume settings and exits. With
 * storage disabled, it runs the operation on the game thread and exits in the same frame. Draw
 * dims the screens below and draws the message on a gradient band.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;

using XELibrary.ScreenManager;
using ThraeX.Input;
using ThraeX.Storage;
using RockBlaster.Scores;

namespace RockBlaster.Screens
{
    class LoadingBoxScreen : GameScreen
    {
        private const int hPad = 32;
        private const int vPad = 16;

        private string message;
        private Texture2D gradientTexture;
        private SpriteFont textFont;
        private Vector2 messageTextPosition;
        private Vector2 messageTextShadowPosition;
        private Vector2 messageSize;
        private Rectangle backgroundRectangle;
        private Viewport defaultViewport;
        private Rectangle titleSafeArea;

        private LoadingBoxMode loadingBoxMode;
        /// <summary>
        /// Set by the storage methods once their work is done, from a thread-pool thread when
        /// storage is enabled; Update polls it to know when to apply settings and exit.
        /// </summary>
        private bool storageOperationComplete;
        /// <summary>
        /// Guards the queueing so the operation starts only once, even though Update keeps running
        /// while it works.
        /// </summary>
        private bool storageOperationStarted;
        private string gameModeName;
        /// <summary>
        /// Index into the mode's high-score list of the entry to submit; used only in
        /// SEND_SCORE_AND_SAVE_HIGHSCORES mode.
        /// </summary>
        private int positionOfScoreToSend;

        private IHighScoreService highScoreService;
        private IGameConfigurationService gameConfigurationService;
        private IStorageService storageService;
        private IHighScoreSharingService scoreSharingService;
        private GameInputMapper activeInputMapper;

        /// <summary>
        /// A loading box that shows a loading/saving message.
        /// </summary>
        public LoadingBoxScreen(LoadingBoxMode loadingBoxMode)
            : base()
        {
            // Marked as a popup so the screens beneath stay drawn under the darkened backdrop.
            IsPopup = true;
            this.loadingBoxMode = loadingBoxMode;
        }

        /// <summary>
        /// A loading box that shows a saving message, saves scores and sends a new score to the score sharing service.
        /// </summary>
        public LoadingBoxScreen(string gameModeName, int positionOfScoreToSend)
            : base()
        {
            IsPopup = true;
            // This constructor always sets the combined mode, so gameModeName and
            // positionOfScoreToSend are set only on this path.
            loadingBoxMode = LoadingBoxMode.SEND_SCORE_AND_SAVE_HIGHSCORES;
            this.gameModeName = gameModeName;
            this.positionOfScoreToSend = positionOfScoreToSend;
        }

        /// <summary>
        /// Load graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            textFont = content.Load<SpriteFont>(@"Fonts\Miramonte-28-Regular");
            gradientTexture = content.Load<Texture2D>(@"Textures\gradient");

            var viewportConfigurationService = ScreenManager.Game.Services.GetService(typeof(IViewportConfigurationService)) as IViewportConfigurationService;
            defaultViewport = viewportConfigurationService.DefaultViewport;
            titleSafeArea = Utility.GetTitleSafeArea(defaultViewport);

            highScoreService = ScreenManager.Game.Services.GetService(typeof(IHighScoreService)) as IHighScoreService;
            gameConfigurationService = ScreenManager.Game.Services.GetService(typeof(IGameConfigurationService)) as IGameConfigurationService;
            storageService = ScreenManager.Game.Services.GetService(typeof(IStorageService)) as IStorageService;
            scoreSharingService = ScreenManager.Game.Services.GetService(typeof(IHighScoreSharingService)) as IHighScoreSharingService;

            IControllerService controllerService = ScreenManager.Game.Services.GetService(typeof(IControllerService)) as IControllerService;
            activeInputMapper = controllerService.GetActiveGameInputMapper();

            // Every mode except LOAD_ALL shows the saving message; any other value throws here, so
            // an unknown mode fails when content is loaded.
            switch (loadingBoxMode)
            {
                case LoadingBoxMode.LOAD_ALL:
                    message = UIScreenStrings.LoadingScreenLoadingData;
                    break;
                case LoadingBoxMode.SAVE_CONFIG:
                case LoadingBoxMode.SAVE_HIGHSCORES:
                case LoadingBoxMode.SEND_SCORE_AND_SAVE_HIGHSCORES:
                    message = UIScreenStrings.LoadingScreenSavingData;
                    break;
                default:
                    throw new InvalidOperationException("Invalid value for loadingBoxMode");
            }

            messageSize = textFont.MeasureString(message);
            messageTextPosition = Utility.GetPixelAlignedFontPositionFor(titleSafeArea, textFont, message, TextAnchor.Center);
            messageTextShadowPosition = Vector2.Add(messageTextPosition, GameConstants.TEXT_SHADOW_OFFSET_VECTOR);
            // The band spans the viewport width and pads the text by vPad above and below: text 40
            // pixels tall at y 300 gives a band starting at y 284 and 72 pixels high.
            backgroundRectangle = new Rectangle(
                0,
                (int)(messageTextPosition.Y - vPad),
                defaultViewport.Width,
                (int)(messageSize.Y + 2 * vPad));
        }

        /// <summary>
        /// Updates the background screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Nothing happens unless this screen is active, so the operation waits while another
            // screen has focus.
            if (IsActive)
            {
                if (storageService.Enabled)
                {
                    if (!storageService.TitleStorageConnected)
                    {
                        // A failed mount is tried again on the next frame; other request states
                        // leave the mount alone.
                        if (storageService.RequestStatus == StorageRequestState.Idle
                            || storageService.RequestStatus == StorageRequestState.MountRequestFailed)
                        {
                            storageService.MountTitleStorage();
                        }
                    }
                    else if (storageService.TitleStorageConnected && !storageOperationStarted)
                    {
                        // Reached once storage is connected; the switch runs only the first time,
                        // and after that this screen polls storageOperationComplete.
                        storageOperationStarted = true;

                        switch (loadingBoxMode)
                        {
                            case LoadingBoxMode.LOAD_ALL:
                                ThreadPool.QueueUserWorkItem(new WaitCallback(LoadAllConfigurationData));
                                break;
                            case LoadingBoxMode.SAVE_CONFIG:
                                ThreadPool.QueueUserWorkItem(new WaitCallback(SaveGameConfiguration));
                                break;
                            case LoadingBoxMode.SAVE_HIGHSCORES:
                                ThreadPool.QueueUserWorkItem(new WaitCallback(SaveHighScores));
                                break;
                            case LoadingBoxMode.SEND_SCORE_AND_SAVE_HIGHSCORES:
                                ThreadPool.QueueUserWorkItem(new WaitCallback(SendScoresAndSave));
                                break;
                            default:
                                throw new InvalidOperationException("Invalid value for loadingBoxMode");
                        }
                    }
                    else if (storageOperationComplete)
                    {
                        // When all storage operations are complete.

                        if (storageOperationComplete)
                        {
                            // Applied after a load or save so the fullscreen setting and the volumes
                            // match the configuration in force.
                            var graphicsDeviceManager = ScreenManager.Game.Services.GetService(typeof(IGraphicsDeviceManager)) as GraphicsDeviceManager;
                            // ApplyChanges is needed for the new fullscreen flag to take effect.
                            graphicsDeviceManager.IsFullScreen = gameConfigurationService.GameConfiguration.Fullscreen;
                            graphicsDeviceManager.ApplyChanges();

                            var musicPlaybackService = ScreenManager.Game.Services.GetService(typeof(IBackgroundMusicPlaybackService)) as IBackgroundMusicPlaybackService;
                            musicPlaybackService.Volume = gameConfigurationService.GameConfiguration.MusicVolume;
                            var audioManager = ScreenManager.Game.Services.GetService(typeof(IAudioManager)) as IAudioManager;
                            // The "Default" and "PlayerEngine" categories both take the same
                            // sound-effects volume.
                            audioManager.SetVolume("Default", gameConfigurationService.GameConfiguration.SoundEffectsVolume);
                            audioManager.SetVolume("PlayerEngine", gameConfigurationService.GameConfiguration.SoundEffectsVolume);
                        }

                        // The screen closes only after the background operation has reported
                        // completion and the settings are applied.
                        ExitScreen();
                    }
                }
                else
                {
                    // Without storage, run this box's operation directly and leave.
                    switch (loadingBoxMode)
                    {
                        case LoadingBoxMode.LOAD_ALL:
                            LoadAllConfigurationData(null);
                            break;
                        case LoadingBoxMode.SAVE_CONFIG:
                            SaveGameConfiguration(null);
                            break;
                        case LoadingBoxMode.SAVE_HIGHSCORES:
                            SaveHighScores(null);
                            break;
                        case LoadingBoxMode.SEND_SCORE_AND_SAVE_HIGHSCORES:
                            SendScoresAndSave(null);
                            break;
                    }
                    ExitScreen();
                }
            }
        }

        /// <summary>
        /// Draws the loading message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            var spriteBatch = ScreenManager.SpriteBatch;

            // Darkens the screens underneath by two thirds of the transition alpha, so they stay
            // faintly visible behind the band.
            ScreenManager.FadeBackBufferToBlack((2 * TransitionAlpha) / 3);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Background gradient.
            spriteBatch.Draw(gradientTexture, backgroundRectangle, Color.White);

            // Display loading message.
            spriteBatch.DrawString(textFont, message, messageTextShadowPosition, GameConstants.TEXT_SHADOW_COLOR);
            // With deferred sorting, the shadow drawn first ends up beneath this white text.
            spriteBatch.DrawString(textFont, message, messageTextPosition, Color.White);

            spriteBatch.End();
        }

        #region Storage calls

        /// <summary>
        /// Each load is skipped if already done, and the completion flag is set only after both
        /// calls return.
        /// </summary>
        private void LoadAllConfigurationData(object data)
        {
            // load highscores from storage asynchronously
            if (!highScoreService.HighScoresLoaded)
                highScoreService.LoadHighScoresFromStorage();

            // load game configuration from storage asynchronously
            if (!gameConfigurationService.ConfigurationLoaded)
                gameConfigurationService.LoadGameConfiguration();

            storageOperationComplete = true;
        }

        private void SaveHighScores(object data)
        {
            highScoreService.SaveHighScoresToStorage();
            storageOperationComplete = true;
        }

        private void SaveGameConfiguration(object data)
        {
            gameConfigurationService.SaveGameConfiguration();
            storageOperationComplete = true;
        }

        private void SendScoresAndSave(object data)
        {
            // The index must fall within the named mode's high-score list; the entry is read
            // before the save below.
            HighScoreEntry newEntry = highScoreService.LocalHighScoreCollection.GetHighScoreTableForMode(gameModeName).HighScores[positionOfScoreToSend];

            // Submission needs both a connectable player and an active connection; otherwise the
            // score is only saved.
            if (scoreSharingService.CanConnectToService(activeInputMapper.PlayerIndex)
                && scoreSharingService.ConnectedToService)
            {
                scoreSharingService.SubmitScore(gameModeName, newEntry);
            }

            // Saving happens whether or not the submission ran.
            highScoreService.SaveHighScoresToStorage();
            storageOperationComplete = true;
        }

        #endregion
    }
}

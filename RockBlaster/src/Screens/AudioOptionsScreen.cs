using System;
using Microsoft.Xna.Framework;
using XELibrary;

namespace RockBlaster.Screens
{
    /// <summary>
    /// Audio settings menu screen. Left and right change the music and sound effects volumes,
    /// which are heard at once and saved to the game configuration when the screen is left.
    /// </summary>
    class AudioOptionsScreen : MenuScreen
    {
        /// <summary>
        /// One press changes a volume by a tenth, between 0 and 1.
        /// </summary>
        private const float VOLUME_STEP = 0.1f;

        IBackgroundMusicPlaybackService backgroundMusicPlaybackService;

        MenuEntry musicVolumeMenuEntry;
        MenuEntry soundEffectsVolumeMenuEntry;

        public AudioOptionsScreen() : base(UIScreenStrings.HelpAndOptionsAudioOptions)
        {
            // The music entry has no Incremented or Decremented handlers, so MenuScreen plays no
            // click for it; OnIncrement and OnDecrement below change the music volume instead.
            musicVolumeMenuEntry = new MenuEntry(UIScreenStrings.AudioOptionsMusicVolume);
            soundEffectsVolumeMenuEntry = new MenuEntry(UIScreenStrings.AudioOptionsSoundEffectsVolume);
            MenuEntry backMenuEntry = new MenuEntry(UIScreenStrings.MenuBack);

            soundEffectsVolumeMenuEntry.Incremented += new EventHandler<EventArgs>(SoundEffectsVolumeIncremented);
            soundEffectsVolumeMenuEntry.Decremented += new EventHandler<EventArgs>(SoundEffectsVolumeDecremented);
            backMenuEntry.Selected += new EventHandler<EventArgs>(OnCancel);

            MenuEntries.Add(musicVolumeMenuEntry);
            MenuEntries.Add(soundEffectsVolumeMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }

        public override void LoadContent()
        {
            base.LoadContent();

            backgroundMusicPlaybackService = (IBackgroundMusicPlaybackService)ScreenManager.Game.Services.GetService(typeof(IBackgroundMusicPlaybackService));

            SetMenuItemLabels();
        }

        /// <summary>
        /// Fills in the latest volumes, shown from 0 to 10.
        /// </summary>
        void SetMenuItemLabels()
        {
            musicVolumeMenuEntry.Text = string.Format("{0}{1}", UIScreenStrings.AudioOptionsMusicVolume,
                (int)Math.Round(GameConfigurationService.GameConfiguration.MusicVolume * 10));
            soundEffectsVolumeMenuEntry.Text = string.Format("{0}{1}", UIScreenStrings.AudioOptionsSoundEffectsVolume,
                (int)Math.Round(GameConfigurationService.GameConfiguration.SoundEffectsVolume * 10));
        }

        protected override void OnIncrement(int entryIndex)
        {
            if (MenuEntries[entryIndex] == musicVolumeMenuEntry)
                ChangeMusicVolume(VOLUME_STEP);
            else
                base.OnIncrement(entryIndex);
        }

        protected override void OnDecrement(int entryIndex)
        {
            if (MenuEntries[entryIndex] == musicVolumeMenuEntry)
                ChangeMusicVolume(-VOLUME_STEP);
            else
                base.OnDecrement(entryIndex);
        }

        void ChangeMusicVolume(float change)
        {
            GameConfiguration configuration = GameConfigurationService.GameConfiguration;
            configuration.MusicVolume = MathHelper.Clamp(configuration.MusicVolume + change, 0f, 1f);
            backgroundMusicPlaybackService.Volume = configuration.MusicVolume;
            SetMenuItemLabels();
        }

        void SoundEffectsVolumeIncremented(object sender, EventArgs e)
        {
            ChangeSoundEffectsVolume(VOLUME_STEP);
        }

        void SoundEffectsVolumeDecremented(object sender, EventArgs e)
        {
            ChangeSoundEffectsVolume(-VOLUME_STEP);
        }

        /// <summary>
        /// Sets the effects volume on both XACT categories the game's cues play in.
        /// </summary>
        void ChangeSoundEffectsVolume(float change)
        {
            GameConfiguration configuration = GameConfigurationService.GameConfiguration;
            configuration.SoundEffectsVolume = MathHelper.Clamp(configuration.SoundEffectsVolume + change, 0f, 1f);
            AudioManager.SetVolume("Default", configuration.SoundEffectsVolume);
            AudioManager.SetVolume("PlayerEngine", configuration.SoundEffectsVolume);
            SetMenuItemLabels();
        }

        /// <summary>
        /// Leaving the screen, by Back or cancel, saves the configuration behind a saving screen.
        /// </summary>
        protected override void OnCancel()
        {
            ScreenManager.AddScreen(new LoadingBoxScreen(LoadingBoxMode.SAVE_CONFIG));
            ExitScreen();
        }
    }
}

/*
 * Wraps one XACT audio engine with one wave bank and one sound bank, all loaded from the given
 * paths when the component is built. The banks are constructed against the engine. Update calls
 * the engine's Update every frame, which runs only while the manager is in Game.Components.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace XELibrary
{
    /// <summary>
    /// Plays XACT cues from one engine, wave bank and sound bank, and updates the engine every
    /// frame. File paths are relative to the program's folder (TitleContainer).
    /// </summary>
    public class AudioManager : GameComponent, IAudioManager
    {
        #region Fields
        private AudioEngine audioEngine;
        private WaveBank waveBank;
        private SoundBank soundBank;
        #endregion

        #region Constructor
        public AudioManager(Game game, string engineSettingsFile, string waveBankFile, string soundBankFile)
            : base(game)
        {
            // The engine has to exist before LoadWaveBank and LoadSoundBank run, because they pass
            // it to the bank constructors.
            this.audioEngine = new AudioEngine(engineSettingsFile);
            LoadWaveBank(waveBankFile);
            LoadSoundBank(soundBankFile);
        }
        #endregion

        #region IAudioManager Members
        public void LoadSoundBank(string soundBankPath)
        {
            this.soundBank = new SoundBank(this.audioEngine, soundBankPath);
        }

        public void LoadWaveBank(string waveBankPath)
        {
            this.waveBank = new WaveBank(this.audioEngine, waveBankPath);
        }

        public void PlaySound(string cueName)
        {
            // No handle to the cue is kept, so use GetCue to pause or stop a cue later.
            this.soundBank.PlayCue(cueName);
        }

        public Cue GetCue(string cueName)
        {
            return this.soundBank.GetCue(cueName);
        }

        public AudioCategory GetCategory(string categoryName)
        {
            return this.audioEngine.GetCategory(categoryName);
        }

        public void SetVolume(string categoryName, float volume)
        {
            // The category is looked up by name again on each call.
            this.audioEngine.GetCategory(categoryName).SetVolume(volume);
        }
        #endregion

        #region Update
        public override void Update(GameTime gameTime)
        {
            this.audioEngine.Update();

            base.Update(gameTime);
        }
        #endregion
    }
}

#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

#endregion

namespace XELibrary
{
  /// <summary>
  /// Interface definition that defines the various Audio functions we require for playback of sound effects and Background music in our game.
  /// </summary>
  public interface IAudioManager
  {
    #region Method Declarations
    /// <summary>
    /// This method signature allows for loading a new Sound Bank into our Game Sound System. Usually this happens automatically through the constructor when the class is initialised.
    /// </summary>
    /// <param name="soundBankPath">Full path to the Sound Bank. Use <code>Content.Root</code> to get the full path to the Content Directory</param>
    void LoadSoundBank(string soundBankPath);

    /// <summary>
    /// Loads the specified Wave Bank into the audio engine. Used to preload 3d Audio into memory for fast access. 
    /// </summary>
    /// <param name="waveBankPath"></param>
    void LoadWaveBank(string waveBankPath);

    /// <summary>
    /// Plays the specified Cue action as per the XACT sound bank definition.
    /// </summary>
    /// <param name="cueName">The unique name of the Cue definition within your sound bank.</param>
    void PlaySound(string cueName);

    /// <summary>
    /// Returns the named cue without starting it, so the caller controls playback and stopping.
    /// </summary>
    Cue GetCue(string cueName);

    /// <summary>
    /// Returns the named audio category, which groups sounds for shared volume and playback
    /// control.
    /// </summary>
    AudioCategory GetCategory(string categoryName);

    /// <summary>
    /// Applies one volume to every sound in the named category.
    /// </summary>
    void SetVolume(string categoryName, float volume);
    #endregion
  }
}

#region Using Statements
#endregion

namespace XELibrary
{
  /// <summary>
  /// Interface definition for playback of background music.
  /// </summary>
  public interface IBackgroundMusicPlaybackService
  {
    #region Method Declarations
    /// <summary>
    /// Starts playback of the background music <param name="assetName"></param>.
    /// </summary>
    void StartBackgroundMusic(string assetName);

    /// <summary>
    /// Pauses the playback of background music.
    /// </summary>
    void PauseBackgroundMusic();

    /// <summary>
    /// Stops playback of the background music.
    /// </summary>
    void StopBackgroundMusic();

    /// <summary>
    /// Resumes the playback of background music.
    /// </summary>
    void ResumeBackgroundMusic();

    /// <summary>
    /// Gets or Sets the volume for the background music playback as a value from 0.0f to 1.0f
    /// </summary>
    float Volume { get; set; }
    #endregion
  }
}

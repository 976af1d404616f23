using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace XELibrary
{
    /// <summary>
    /// Plays one looped Song at a time through the MediaPlayer, loading it by asset name.
    /// </summary>
    public class DefaultBackgroundMusicPlaybackService : IBackgroundMusicPlaybackService
    {
        #region Fields
        private ContentManager content;
        private string currentSongAssetName;
        #endregion

        #region Constructor
        public DefaultBackgroundMusicPlaybackService(ContentManager content)
        {
            this.content = content;
        }
        #endregion

        #region IBackgroundMusicPlaybackService Members
        /// <summary>
        /// Does nothing while this asset is already playing, so it may be called every frame.
        /// Otherwise the song starts from its beginning.
        /// </summary>
        public void StartBackgroundMusic(string assetName)
        {
            if (assetName == this.currentSongAssetName && MediaPlayer.State == MediaState.Playing)
            {
                return;
            }

            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(this.content.Load<Song>(assetName));
            this.currentSongAssetName = assetName;
        }

        public void PauseBackgroundMusic()
        {
            MediaPlayer.Pause();
        }

        public void StopBackgroundMusic()
        {
            MediaPlayer.Stop();
        }

        public void ResumeBackgroundMusic()
        {
            MediaPlayer.Resume();
        }

        public float Volume
        {
            get { return MediaPlayer.Volume; }
            set { MediaPlayer.Volume = value; }
        }
        #endregion
    }
}

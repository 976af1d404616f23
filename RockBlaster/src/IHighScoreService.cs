namespace RockBlaster
{
    /// <summary>
    /// This is a game component that implements <see cref="IHighScoreService"/> which allows the game to save and load the high scores.
    /// </summary>
    public interface IHighScoreService
    {
        /// <summary>
        /// Defines whether the high score file can be accessed.
        /// </summary>
        /// <remarks>
        /// Errors are usually caused because the high score data cannot be accessed.  How this occur varies by platform.  For
        /// example the Xbox360 only has 'StorageDevice' that can contain game data, which is the storage on the Xbox itself.
        /// </remarks>
        bool CanAccessHighScoresFromDisk { get; }

        /// <summary>
        /// Defines whether the high scores have been loaded.
        /// </summary>
        bool HighScoresLoaded { get; }

        /// <summary>
        /// Defines whether there was an error while loading high scores.
        /// </summary>
        bool ErrorLoadingHighScores { get; }

        /// <summary>
        /// Defines whether a new high score occurred during this session of play.
        /// </summary>
        bool HighScoreSaveRequired { get; set; }

        /// <summary>
        /// Provides easy access to the high scores of the game.
        /// </summary>
        HighScoreCollection LocalHighScoreCollection { get; }

        /// <summary>
        /// Saves high scores as the game is being exited.
        /// </summary>
        bool SaveHighScoresToStorage();

        /// <summary>
        /// Loads the high score file
        /// </summary>
        void LoadHighScoresFromStorage();

        /// <summary>
        /// Resets the service to show no error has ocurred.
        /// </summary>
        void ClearError();
    }
}

namespace RockBlaster.Screens
{
    /// <summary>
    /// Mode that the loading box is to be in.  Changing this will show different text on the popup
    /// </summary>
    public enum LoadingBoxMode
    {
        /// <summary>
        /// Loading all information
        /// </summary>
        LOAD_ALL,

        /// <summary>
        /// Saving a change to (or first time) our configuration file
        /// </summary>
        SAVE_CONFIG,

        /// <summary>
        /// Saving our highscores file
        /// </summary>
        SAVE_HIGHSCORES,

        /// <summary>
        /// Sending a score to the high score service (and saving an update to our local highscore file)
        /// </summary>
        SEND_SCORE_AND_SAVE_HIGHSCORES
    }
}

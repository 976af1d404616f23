namespace RockBlaster.Screens
{
    /// <summary>
    /// States of the high score screen; waiting blocks display until online scores arrive.
    /// </summary>
    internal enum HighScoreScreenState
    {
        /// <summary>
        /// The player is entering their name in this state.
        /// </summary>
        GET_PLAYER_NAME,

        /// <summary>
        /// We are blocked waiting for the high scores to download from online services
        /// </summary>
        WAIT_FOR_HIGH_SCORE_LOAD,

        /// <summary>
        /// High scores are loaded, available to display
        /// </summary>
        DISPLAY_SCORES
    }
}

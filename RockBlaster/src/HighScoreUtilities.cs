using System.Xml.Serialization;

namespace RockBlaster
{
    /// <summary>
    /// This class provides functionality for populating the high score data
    /// with initial values.
    /// </summary>
    public class HighScoreUtilities
    {
        #region Initialization

        /// <summary>
        /// Initialises the specified high score collection to hold all default data
        /// </summary>
        /// <param name="highScoreService"></param>
        public static void InitialiseHighScores(IHighScoreService highScoreService)
        {
            // Every existing table is cleared first, so calling this resets all scores to the
            // defaults.
            highScoreService.LocalHighScoreCollection.ClearHighScores();
            // One table per game mode; the mode name is the key used to find it later.
            highScoreService.LocalHighScoreCollection.AddHighScoreTable(GameConstants.METEOR_SWARM_MODE_NAME, GameConstants.BASE_HIGH_SCORE_AMOUNT, GameConstants.DEFAULT_HIGH_SCORE_PLAYER_NAME, GameConstants.DEFAULT_HIGH_SCORE_LEVEL);
            highScoreService.LocalHighScoreCollection.AddHighScoreTable(GameConstants.SURVIVAL_MODE_NAME, GameConstants.BASE_HIGH_SCORE_AMOUNT, GameConstants.DEFAULT_HIGH_SCORE_PLAYER_NAME, GameConstants.DEFAULT_HIGH_SCORE_LEVEL);
            highScoreService.LocalHighScoreCollection.AddHighScoreTable(GameConstants.CLASSIC_MODE_NAME, GameConstants.BASE_HIGH_SCORE_AMOUNT, GameConstants.DEFAULT_HIGH_SCORE_PLAYER_NAME, GameConstants.DEFAULT_HIGH_SCORE_LEVEL);
        }
        #endregion Initialization
    }
}

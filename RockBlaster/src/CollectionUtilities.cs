namespace RockBlaster
{
    using System.Collections.Generic;

    /// <summary>
    /// Provides methods for working with collections
    /// </summary>
    public class CollectionUtilities
    {
        /// <summary>
        /// Checks that the high scores table collection matches the list of available game modes
        /// </summary>
        /// <param name="loadedHighScoreTablesList">List of strings containing the name of the tables that have been loaded</param>
        /// <param name="enabledGameModes">String array showing the names of the Game Modes that are enabled</param>
        /// <returns></returns>
        public static bool VerifyMatchingHighScoreTablesAndAvailableGameModes(List<string> loadedHighScoreTablesList, string[] enabledGameModes)
        {
            // Counts must match first; with equal counts each mode must appear in the list, so
            // duplicates in the list make it fail.
            if (loadedHighScoreTablesList.Count != enabledGameModes.Length)
            {
                return false;
            }

            bool areMatching = true;
            for (int i = 0; i < enabledGameModes.Length; i++)
            {
                // Keeps checking after the first mismatch, but the result stays false.
                areMatching = areMatching && loadedHighScoreTablesList.Contains(enabledGameModes[i]);
            }

            return areMatching;
        }
    }
}

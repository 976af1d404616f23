using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RockBlaster
{
    /// <summary>
    /// A named set of high score tables, one per game mode, saved as a whole by HighScoreService.
    /// </summary>
    [Serializable]
    public class HighScoreCollection
    {
        List<HighScoreTable> highScoreTables = new List<HighScoreTable>();

        public HighScoreCollection()
        {
        }

        /// <summary>
        /// Starts with a default table for each enabled mode, so a game can start before any
        /// scores have been saved.
        /// </summary>
        public HighScoreCollection(string collectionName, int numberOfEntries)
        {
            this.CollectionName = collectionName;
            this.NumberOfEntries = numberOfEntries;

            foreach (string mode in GameConstants.ENABLED_GAME_MODE_NAMES)
            {
                AddHighScoreTable(mode, GameConstants.BASE_HIGH_SCORE_AMOUNT, GameConstants.DEFAULT_HIGH_SCORE_PLAYER_NAME, GameConstants.DEFAULT_HIGH_SCORE_LEVEL);
            }
        }

        public string CollectionName { get; set; }

        /// <summary>
        /// Length of every table added; saved with the tables so tables added after a load match.
        /// </summary>
        public int NumberOfEntries { get; set; }

        public List<HighScoreTable> HighScoreTables
        {
            get { return highScoreTables; }
            set { highScoreTables = value; }
        }

        /// <summary>
        /// Names of the tables held, in the order they were added.
        /// </summary>
        [XmlIgnore]
        public List<string> AvailableHighScoreTableNames
        {
            get { return highScoreTables.ConvertAll(table => table.Name); }
        }

        /// <summary>
        /// Adds a table filled with default entries; the last entry scores baseScore and each one
        /// above it baseScore more.
        /// </summary>
        public void AddHighScoreTable(string name, int baseScore, string defaultName, string defaultSecondary)
        {
            HighScoreTable table = new HighScoreTable(name, this.NumberOfEntries);

            for (int i = 0; i < this.NumberOfEntries; i++)
            {
                table.HighScores[i] = new HighScoreEntry(defaultName, baseScore * (this.NumberOfEntries - i), defaultSecondary);
            }

            highScoreTables.Add(table);
        }

        /// <summary>
        /// Removes every table, so the tables can be added again with their defaults.
        /// </summary>
        public void ClearHighScores()
        {
            highScoreTables.Clear();
        }

        /// <summary>
        /// Gets the table for the specified game mode, or null when there is none.
        /// </summary>
        public HighScoreTable GetHighScoreTableForMode(string name)
        {
            return highScoreTables.Find(new HighScoreTableLookupPredicate(name).HasMatchingName);
        }
    }
}

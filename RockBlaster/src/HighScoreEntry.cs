using System;

namespace RockBlaster
{
    /// <summary>
    /// High score data for a single high score table row.
    /// </summary>
    [Serializable]
    public struct HighScoreEntry
    {
        /// <summary>
        /// The secondary value is free text, for example the level reached.
        /// </summary>
        public HighScoreEntry(string name, int score, string secondary)
        {
            this.Name = name;
            this.Score = score;
            this.SecondaryItem = secondary;
        }

        public string Name;

        public int Score;

        public string SecondaryItem;
    }
}

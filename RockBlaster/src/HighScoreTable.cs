using System;

namespace RockBlaster
{
    /// <summary>
    /// A named table of high score entries, ordered from highest to lowest.
    /// </summary>
    [Serializable]
    public class HighScoreTable
    {
        string name;
        /// <summary>
        /// Index 0 holds the highest score; the length is fixed when the table is made.
        /// </summary>
        HighScoreEntry[] highScores;

        public HighScoreTable()
        {
        }

        public HighScoreTable(string name, int numberOfEntries)
        {
            this.name = name;
            highScores = new HighScoreEntry[numberOfEntries];
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int NumberOfScores
        {
            get { return highScores.Length; }
        }

        /// <summary>
        /// Checks whether the specified score would make it onto the table.
        /// </summary>
        public bool IsAHighScore(int scoreToTest)
        {
            // A score equal to the lowest entry still counts, because ties are placed above
            // existing entries.
            return GetPositionOfNewScoreOnTable(scoreToTest) < highScores.Length;
        }

        /// <summary>
        /// Inserts a new score into the table and returns the position it was placed at.
        /// </summary>
        public int InsertHighScore(string name, int score, string secondary)
        {
            // Ties go above the existing entry, so a newer equal score outranks an older one.
            int position = GetPositionOfNewScoreOnTable(score);

            // The lowest entry is dropped to make room.
            MoveHighScoresDown(position);

            highScores[position] = new HighScoreEntry(name, score, secondary);

            return position;
        }

        /// <summary>
        /// Shifts every entry from the specified position one place down, dropping the last one.
        /// </summary>
        void MoveHighScoresDown(int entryPosition)
        {
            // Working from the bottom up keeps each entry from being overwritten before it is
            // moved.
            for (int i = highScores.Length - 2; i >= entryPosition; i--)
            {
                highScores[i + 1] = highScores[i];
            }
        }

        /// <summary>
        /// Gets the position a new score would take on the table.
        /// </summary>
        public int GetPositionOfNewScoreOnTable(int scoreToTest)
        {
            int position = 0;

            // When no entry is beaten, this returns the table length, which means not on the
            // table.
            for (; position < highScores.Length; position++)
            {
                if (scoreToTest >= highScores[position].Score)
                    break;
            }

            return position;
        }

        public HighScoreEntry[] HighScores
        {
            get { return highScores; }
            set { highScores = value; }
        }
    }
}

/*
 * Tests a high-score table against one stored name, for use as a lookup predicate.
 */
using System;

namespace RockBlaster
{
    class HighScoreTableLookupPredicate
    {
        string name;

        public HighScoreTableLookupPredicate(string name)
        {
            this.name = name;
        }

        public bool HasMatchingName(HighScoreTable tableToTest)
        {
            // Comparison is ordinal and case-sensitive, so names differing only in case don't
            // match.
            return name.Equals(tableToTest.Name);
        }
    }
}

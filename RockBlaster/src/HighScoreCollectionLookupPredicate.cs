using System;

namespace RockBlaster
{
    /// <summary>
    /// Hack class - This is here to support finding a particular high score collection
    /// within a list of high score collections.
    /// </summary>
    internal class HighScoreCollectionLookupPredicate
    {
        private string collectionName;

        public HighScoreCollectionLookupPredicate(string collectionName)
        {
            this.collectionName = collectionName;
        }

        public bool HasMatchingName(HighScoreCollection collectionToTest)
        {
            // Ordinal, case-sensitive match; a null name from the constructor throws here, while a
            // null CollectionName just fails to match.
            return this.collectionName.Equals(collectionToTest.CollectionName);
        }
    }
}

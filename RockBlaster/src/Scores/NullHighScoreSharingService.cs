/*
 * Implements IHighScoreSharingService with members that do nothing: every connection check and
 * status reports false, connect and disconnect calls have no effect, and submitted scores are
 * dropped.
 */
namespace RockBlaster.Scores
{
    using Microsoft.Xna.Framework;

    public class NullHighScoreSharingService : IHighScoreSharingService
    {
        public NullHighScoreSharingService()
        {
        }

        /// <summary>
        /// Enabled is only stored; no member here reads it, so setting it true does not make any
        /// connection check succeed.
        /// </summary>
        public bool Enabled {get; set;}

        public bool ConnectedToService { get { return false; } }

        public bool CanConnectToService(PlayerIndex player)
        {
            return false;
        }

        public bool ConnectingToService { get { return false; } }

        public void ConnectToService()
        {
        }

        public void DisconnectFromService()
        {
        }

        public void SubmitScore(string scoreTableName, HighScoreEntry scoreEntry)
        {
        }
    }
}

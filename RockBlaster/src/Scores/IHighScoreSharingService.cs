using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace RockBlaster.Scores
{
    /// <summary>
    /// This interface provides the contract by which high scores can be stored online (as opposed to the local file).  When a high score is
    /// submitted it is queued, then when connected to the service the queue is emptied and the scores submitted.
    /// </summary>
    public interface IHighScoreSharingService
    {
        /// <summary>
        /// Enables or disables scores on the shared service.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Informs the game whether the high score service has been connected to and is ready to acccept data.
        /// </summary>
        bool ConnectedToService { get;  }

        /// <summary>
        /// Asks whether the given player can reach the service; it does not connect.
        /// </summary>
        bool CanConnectToService(PlayerIndex player);

        /// <summary>
        /// Informs the game whether the the high score service is in the process of connecting.
        /// </summary>
        bool ConnectingToService { get; }

        /// <summary>
        /// Starts connecting to the service.
        /// </summary>
        /// <remarks>
        /// In general this returns immediately, which allows the remainder of the game initialisation to continue.  This call will attempt to connect
        /// to the service and then clear the queue.
        /// </remarks>
        void ConnectToService();

        /// <summary>
        /// Ends a service session.
        /// </summary>
        void DisconnectFromService();

        /// <summary>
        /// Submits a score to the queue of high scores.
        /// </summary>
        /// <param name="scoreTableName">The name of the high score table.</param>
        /// <param name="scoreEntry">A <see cref="HighScoreEntry"/> object containing the players name, score, level, and time.</param>
        void SubmitScore(string scoreTableName, HighScoreEntry scoreEntry);
    }

    /// <summary>
    /// Handles data received from a network gamer.
    /// </summary>
    public delegate void ProcessReceivedData(PacketReader packetReader, ref NetworkGamer sender);
}

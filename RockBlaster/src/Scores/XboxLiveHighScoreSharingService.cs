/*
 * Shares high scores with other players over a network session and merges the scores it receives
 * into the local tables. ConnectToService works on pool threads. It looks for a session with an
 * open public slot, joins it or else hosts one, and then sends any queued scores. SubmitScore
 * queues each score under a lock and sends it at once if a session exists, so scores submitted
 * before connecting go out after the join or host. The scoring component calls ProcessReceivedData
 * for incoming packets, which also marks the local scores for saving.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using System.Threading;
using ThraeX.Platform;
using Microsoft.Xna.Framework.Input;

namespace RockBlaster.Scores
{
    #region XboxLiveHighScoreSharingService
    class XboxLiveHighScoreSharingService : IHighScoreSharingService
    {
        private IHighScoreService highScoreService;
        private ITrialService trialService;
        private XboxLiveScoreSharingComponent scoreSharingComponent;
        /// <summary>
        /// Shared between the game thread and pool threads, so every access locks on it.
        /// </summary>
        private Queue<KeyValuePair<string, HighScoreEntry>> queuedScores = new Queue<KeyValuePair<string, HighScoreEntry>>();

        public XboxLiveHighScoreSharingService(IHighScoreService highScoreService, ITrialService trialService, XboxLiveScoreSharingComponent scoreSharingComponent)
        {
            this.highScoreService = highScoreService;
            this.trialService = trialService;
            this.scoreSharingComponent = scoreSharingComponent;
            // Incoming packets reach the local tables through this callback.
            this.scoreSharingComponent.ProcessReceivedData = ProcessReceivedData;
        }
                
        #region IHighScoreSharingService Members
        public bool Enabled { get; set; }

        public bool ConnectedToService
        {
            // Connected means the component holds a session, which it does once a join or host
            // succeeds.
            get { return this.scoreSharingComponent.CurrentSession != null;  }
        }

        public bool CanConnectToService(PlayerIndex player)
        {
            // Trial mode blocks online play whatever the player's privileges.
            return !this.trialService.IsTrialMode && this.trialService.CanUseOnlineSessions(player);
        }

        public bool ConnectingToService
        {
            get { return this.scoreSharingComponent.EstablishingSession; }
        }

        public void ConnectToService()
        {
            // Under way from the call on, so a screen that checks before the pool thread runs
            // starts no second session.
            this.scoreSharingComponent.EstablishingSession = true;
            ThreadPool.QueueUserWorkItem(new WaitCallback(FindOpenSessions), null);
        }

        public void DisconnectFromService()
        {
            // On the caller's thread, as the component's Update uses the session on the game's.
            DisconnectCurrentSession(null);
        }

        private void FindOpenSessions(object data)
        {
            AvailableNetworkSessionCollection availableSessions;
            AvailableNetworkSession target = null;

            try
            {
                availableSessions = this.scoreSharingComponent.FindSessions();
            }
            catch (Exception)
            {
                // As in HostNewSession: without a network nothing is found or hosted.
                return;
            }

            foreach (AvailableNetworkSession session in availableSessions)
            {
                // The first session with a free public slot is chosen, in the order the search
                // returned them.
                if (session.OpenPublicGamerSlots > 0)
                {
                    target = session;
                    break;
                }
            }

            if (target != null)
            {
                // Joining and hosting each run as their own pool work item, with their own error
                // handling.
                ThreadPool.QueueUserWorkItem(new WaitCallback(JoinSession), target);
            }
            else
            {
                // Otherwise, we host a new session instead:
                ThreadPool.QueueUserWorkItem(new WaitCallback(HostNewSession), null);
            }

            // The component is enabled once a join or host is queued, before either finishes.
            this.scoreSharingComponent.Enabled = true;
        }

        private void HostNewSession(object data)
        {
            try
            {
                NetworkSession hostedSession = scoreSharingComponent.HostSession();
                hostedSession.GamerJoined += new EventHandler<GamerJoinedEventArgs>(GamerJoined);
                hostedSession.GamerLeft += new EventHandler<GamerLeftEventArgs>(GamerLeft);

                hostedSession.StartGame();
                // Scores submitted while connecting are sent now that a session exists.
                SendQueuedScores();
            }
            catch (Exception)
            {
                // This runs on a pool thread, where an escaping exception would end the game; a
                // failed host leaves the service unconnected.
            }
        }

        private void JoinSession(object data)
        {
            AvailableNetworkSession target = data as AvailableNetworkSession;

            try
            {
                NetworkSession session = this.scoreSharingComponent.JoinSession(target);

                // Local gamers are marked ready only while the joined session is still in its
                // lobby.
                if (session.SessionState == NetworkSessionState.Lobby)
                {
                    foreach (LocalNetworkGamer localGamer in session.LocalGamers)
                    {
                        localGamer.IsReady = true;
                    }
                }
                // As after hosting, this sends scores queued while connecting.
                SendQueuedScores();
            }
            catch (Exception)
            {
                // As in HostNewSession: a full session, a network error or a session that already
                // exists leaves the service as it was.
            }
        }

        public void SubmitScore(string scoreTableName, HighScoreEntry scoreEntry)
        {
            lock (this.queuedScores)
            {
                // Queued first so a score submitted while unconnected is kept until a session
                // exists.
                this.queuedScores.Enqueue(new KeyValuePair<string, HighScoreEntry>(scoreTableName, scoreEntry));
            }

            SendQueuedScores();
        }

        /// <summary>
        /// Sends the queued scores once a session is connected.
        /// </summary>
        private void SendQueuedScores()
        {
            lock (this.queuedScores)
            {
                // The loop ends when the queue empties or the session goes away; unsent scores
                // stay queued.
                while (this.ConnectedToService && this.queuedScores.Count > 0)
                {
                    KeyValuePair<string, HighScoreEntry> score = this.queuedScores.Dequeue();
                    this.scoreSharingComponent.SendSingleScoreToOtherPlayers(score.Key, score.Value);
                }
            }
        }

        private void DisconnectCurrentSession(object data)
        {
            this.scoreSharingComponent.Enabled = false;

            if (this.scoreSharingComponent.CurrentSession != null)
            {
                // A new delegate for the same method and object equals the one added, so these
                // lines remove the handlers attached when hosting.
                this.scoreSharingComponent.CurrentSession.GamerJoined -= new EventHandler<GamerJoinedEventArgs>(GamerJoined);
                this.scoreSharingComponent.CurrentSession.GamerLeft -= new EventHandler<GamerLeftEventArgs>(GamerLeft);
            }

            this.scoreSharingComponent.LeaveSession();
        }

        void GamerJoined(object sender, GamerJoinedEventArgs args)
        {
            System.Console.WriteLine("Gamer with Gamertag {0} has joined the session", args.Gamer.Gamertag);
        }

        void GamerLeft(object sender, GamerLeftEventArgs args)
        {
            System.Console.WriteLine("Gamer with Gamertag {0} has left the session", args.Gamer.Gamertag);
        }

        private void ProcessReceivedData(PacketReader packetReader, ref NetworkGamer sender)
        {
            // Only process network packets from remote computers

            System.Console.WriteLine("Network data received from GamerTag: '{0}'", sender.Gamertag);

            if (!sender.IsLocal)
            {
                // Fields are read in the order mode, score, gamertag, display string, and the
                // sender must write them in that order.
                string highScoreMode = packetReader.ReadString();
                int highScore = packetReader.ReadInt32();
                string gamerTag = packetReader.ReadString();
                string displayString = packetReader.ReadString();

                HighScoreTable highScoreTable = highScoreService.LocalHighScoreCollection.GetHighScoreTableForMode(highScoreMode);

                // Scores for a mode with no local table are dropped.
                if (highScoreTable == null)
                {
                    return;
                }

                if (highScoreTable.IsAHighScore(highScore))
                {
                    highScoreTable.InsertHighScore(gamerTag, highScore, displayString);
                }

                // Set for every remote score whose mode has a table, even one too low to insert,
                // so a save may write an unchanged collection.
                highScoreService.HighScoreSaveRequired = true;
            }
        }
        #endregion
    }
    #endregion
}

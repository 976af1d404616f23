using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace RockBlaster.Scores
{
    /// <summary>
    /// Game component responsible for the communication between the local game session
    /// and other machines in the session.
    /// </summary>
    class XboxLiveScoreSharingComponent : GameComponent
    {
        /// <summary>
        /// The type of network session we will be creating.  Valid types are: Local, SystemLink, PlayerMatch, Ranked.
        /// </summary>
        private const NetworkSessionType NETWORK_SESSION_TYPE = NetworkSessionType.PlayerMatch;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="game">The calling game object.</param>
        public XboxLiveScoreSharingComponent(Game game) : base(game)
        {
        }

        #region Public API

        /// <summary>
        /// Initializes the component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            this.CurrentSession = null;
            this.PacketReader = new PacketReader();
            this.PacketWriter = new PacketWriter();
        }

        /// <summary>
        /// Updates new data from the other machines in the session.
        /// </summary>
        /// <param name="gameTime">Time elapsed since the last call to Update.</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Nothing is pumped or read until HostSession or JoinSession has set a session;
            // LeaveSession clears it again.
            if (this.CurrentSession != null)
            {
                this.CurrentSession.Update();

                // Only one packet is read per Update, so when several arrive they are handled one
                // per frame.
                if (LocalGamer != null && LocalGamer.IsDataAvailable)
                {
                    NetworkGamer sender;

                    LocalGamer.ReceiveData(this.PacketReader, out sender);
                    // The handler must read fields in the same order SendSingleScoreToOtherPlayers
                    // writes them: table name, score, name, secondary item.
                    this.ProcessReceivedData(this.PacketReader, ref sender);
                }
            }
        }

        /// <summary>
        /// Finds available game sessions that can be joined.
        /// </summary>
        /// <returns>An AvailableNetworkSessionCollection with the available sessions.</returns>
        public AvailableNetworkSessionCollection FindSessions()
        {
            // This stays true until a Join or Host succeeds, including when Find throws or returns
            // no sessions.
            this.EstablishingSession = true;

            if (this.CurrentSession != null)
            {
                // An existing session is disposed first because Join and Host refuse to run while
                // one is still set.
                LeaveSession();
            }

            // The 1 is the number of local gamers; it must match the count used in HostSession so
            // the sessions can be found.
            return NetworkSession.Find(NETWORK_SESSION_TYPE, 1, null);
        }
        
        #region Properties

        /// <summary>
        /// Gets and sets if the session is in the process of being established.
        /// </summary>
        public bool EstablishingSession { get; set; }

        /// <summary>
        /// Gets and sets the delegate that will be used to process data
        /// that is received from other machines in the session.
        /// </summary>
        public ProcessReceivedData ProcessReceivedData { private get; set; }

        /// <summary>
        /// Gets the PacketWriter for writing data to the session.
        /// </summary>
        public PacketWriter PacketWriter { get; private set; }

        /// <summary>
        /// Gets the PacketReader for reading data from the session.
        /// </summary>
        public PacketReader PacketReader { get; private set; }

        /// <summary>
        /// Gets and sets the currently active Xbox Live session.
        /// </summary>
        public NetworkSession CurrentSession { get; private set; }

        /// <summary>
        /// Gets the NetworkGamer object for the local machine (our Xbox
        /// Live player).
        /// </summary>
        public LocalNetworkGamer LocalGamer
        {
            get
            {
                // A session can exist before any local gamer is added, so callers must handle null
                // here.
                if (CurrentSession == null || CurrentSession.LocalGamers.Count == 0)
                {
                    return null;
                }
                return CurrentSession.LocalGamers[0];
            }
        }
        #endregion

        /// <summary>
        /// Disposes of the current session.
        /// </summary>
        public void LeaveSession()
        {
            // Disabling stops Update from touching the session after it has been disposed.
            this.Enabled = false;

            if (CurrentSession != null)
            {
                CurrentSession.Dispose();
            }
            // Cleared even when it was already null, so it is safe to call more than once.
            CurrentSession = null;
        }

        /// <summary>
        /// Joins an already existing session.
        /// </summary>
        /// <param name="session">The session to join.</param>
        /// <returns>The session joined.</returns>
        /// <exception cref="System.InvalidOperationException" />
        public NetworkSession JoinSession(AvailableNetworkSession session)
        {
            // Only one session at a time; call LeaveSession or FindSessions before joining
            // another.
            if (CurrentSession != null)
            {
                throw new InvalidOperationException("Unable to connect to a new session when we are already connected to one.");
            }

            CurrentSession = NetworkSession.Join(session);

            this.EstablishingSession = false;
            // Join and Host re-enable the component that LeaveSession disabled.
            this.Enabled = true;

            return CurrentSession;
        }

        /// <summary>
        /// Creates a new session, and this machine will be the host.
        /// </summary>
        /// <returns>The networked game session created.</returns>
        public NetworkSession HostSession()
        {
            if (CurrentSession != null)
            {
                throw new InvalidOperationException("Unable to connect to a new session when we are already connected to one.");
            }

            // Arguments are 1 local gamer, at most 31 gamers in total, and 0 private slots.
            CurrentSession = NetworkSession.Create(NETWORK_SESSION_TYPE,
                           1,
                           31,
                           0,
                           null);

            // Host migration and join in progress let the shared scores continue when the host
            // leaves or when players arrive late.
            CurrentSession.AllowHostMigration = true;
            CurrentSession.AllowJoinInProgress = true;

            this.EstablishingSession = false;
            this.Enabled = true;

            return CurrentSession;
        }

        /// <summary>
        /// Transmits a piece of data to the other machines in the session.
        /// </summary>
        /// <param name="scoreTableName">Name of leaderboard score list.</param>
        /// <param name="scoreEntry">High score which we want to send to other players.</param>
        public void SendSingleScoreToOtherPlayers(string scoreTableName, HighScoreEntry scoreEntry)
        {
            if (this.CurrentSession == null)
            {
                throw new InvalidOperationException("Unable to send scores unless you are connected to a session!");
            }

            LocalNetworkGamer gamer;

            // This throws if the session has no local gamer yet, unlike the null check in
            // LocalGamer.
            gamer = this.CurrentSession.LocalGamers[0];

            // The field order here is the wire format that the receive delegate relies on.
            this.PacketWriter.Write(scoreTableName);
            this.PacketWriter.Write(scoreEntry.Score);
            this.PacketWriter.Write(scoreEntry.Name);
            this.PacketWriter.Write(scoreEntry.SecondaryItem);

            // Reliable in-order delivery keeps each score's four fields together and keeps packets
            // in sequence.
            gamer.SendData(this.PacketWriter, SendDataOptions.ReliableInOrder);
        }

        #endregion
    }
}

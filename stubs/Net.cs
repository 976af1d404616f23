// Stand-in for the XNA 3.1 namespace Microsoft.Xna.Framework.Net, which no package serves.
// Sessions live in this process only: each NetworkSession object is one machine's view of a
// session, Find lists the sessions created here, and a packet a gamer sends reaches every gamer
// of the same session (other views see the sender as a remote gamer). There is no server.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch,
        Ranked
    }

    public enum NetworkSessionState
    {
        Lobby,
        Playing
    }

    /// <summary>
    /// Delivery in this process is always reliable and in order.
    /// </summary>
    public enum SendDataOptions
    {
        ReliableInOrder
    }

    /// <summary>
    /// Search properties of a session; none are used here.
    /// </summary>
    public sealed class NetworkSessionProperties
    {
    }

    /// <summary>
    /// Builds one packet; sending it empties the writer.
    /// </summary>
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        internal byte[] TakePacket()
        {
            MemoryStream stream = (MemoryStream)this.BaseStream;
            this.Flush();
            byte[] packet = stream.ToArray();
            stream.SetLength(0);
            return packet;
        }
    }

    /// <summary>
    /// Reads the packet last received into it.
    /// </summary>
    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        internal void SetPacket(byte[] packet)
        {
            MemoryStream stream = (MemoryStream)this.BaseStream;
            stream.SetLength(0);
            stream.Write(packet, 0, packet.Length);
            stream.Position = 0;
        }
    }

    /// <summary>
    /// A gamer in a session, as one view of it sees them.
    /// </summary>
    public class NetworkGamer : Gamer
    {
        internal NetworkGamer(string gamertag, bool isLocal)
            : base(gamertag)
        {
            this.IsLocal = isLocal;
        }

        public bool IsLocal { get; private set; }
    }

    /// <summary>
    /// A gamer of this view, who sends and receives packets.
    /// </summary>
    public sealed class LocalNetworkGamer : NetworkGamer
    {
        private readonly NetworkSession session;
        private readonly Queue<KeyValuePair<byte[], NetworkGamer>> inbox = new Queue<KeyValuePair<byte[], NetworkGamer>>();

        internal LocalNetworkGamer(NetworkSession session, string gamertag)
            : base(gamertag, true)
        {
            this.session = session;
        }

        public bool IsReady { get; set; }

        public bool IsDataAvailable
        {
            get
            {
                lock (this.inbox)
                {
                    return this.inbox.Count > 0;
                }
            }
        }

        /// <summary>
        /// Takes the oldest packet into the reader; returns its length in bytes.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<byte[], NetworkGamer> packet;
            lock (this.inbox)
            {
                packet = this.inbox.Dequeue();
            }
            data.SetPacket(packet.Key);
            sender = packet.Value;
            return packet.Key.Length;
        }

        /// <summary>
        /// Sends the writer's packet to every gamer of the session, this one included.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            this.session.Deliver(this, data.TakePacket());
        }

        internal void Enqueue(byte[] packet, NetworkGamer sender)
        {
            lock (this.inbox)
            {
                this.inbox.Enqueue(new KeyValuePair<byte[], NetworkGamer>(packet, sender));
            }
        }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        internal GamerJoinedEventArgs(NetworkGamer gamer)
        {
            this.Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        internal GamerLeftEventArgs(NetworkGamer gamer)
        {
            this.Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    /// <summary>
    /// A session found by NetworkSession.Find.
    /// </summary>
    public sealed class AvailableNetworkSession
    {
        internal AvailableNetworkSession(NetworkSession session, int maxLocalGamers, int openPublicGamerSlots)
        {
            this.Session = session;
            this.MaxLocalGamers = maxLocalGamers;
            this.OpenPublicGamerSlots = openPublicGamerSlots;
        }

        internal NetworkSession Session { get; private set; }

        internal int MaxLocalGamers { get; private set; }

        public int OpenPublicGamerSlots { get; private set; }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions)
            : base(sessions)
        {
        }
    }

    /// <summary>
    /// One view of a session. The view that created the session holds what all views share.
    /// </summary>
    public sealed class NetworkSession : IDisposable
    {
        private static readonly object sync = new object();
        private static readonly List<NetworkSession> sessions = new List<NetworkSession>();

        private readonly NetworkSession host;
        private readonly List<NetworkSession> views = new List<NetworkSession>();
        private readonly NetworkSessionType sessionType;
        private readonly int maxGamers;
        private readonly int privateGamerSlots;
        private readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        private readonly Dictionary<LocalNetworkGamer, NetworkGamer> remoteGamers = new Dictionary<LocalNetworkGamer, NetworkGamer>();
        private readonly List<EventArgs> pendingEvents = new List<EventArgs>();
        private NetworkSessionState sessionState;
        private bool allowJoinInProgress;

        private NetworkSession(NetworkSession host, NetworkSessionType sessionType, int maxGamers, int privateGamerSlots)
        {
            this.host = host ?? this;
            this.sessionType = sessionType;
            this.maxGamers = maxGamers;
            this.privateGamerSlots = privateGamerSlots;
            this.LocalGamers = new GamerCollection<LocalNetworkGamer>(this.localGamers);
        }

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;

        public event EventHandler<GamerLeftEventArgs> GamerLeft;

        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }

        public NetworkSessionState SessionState
        {
            get { return this.host.sessionState; }
        }

        public bool AllowHostMigration { get; set; }

        public bool AllowJoinInProgress
        {
            get { return this.host.allowJoinInProgress; }
            set { this.host.allowJoinInProgress = value; }
        }

        /// <summary>
        /// Creates a session in the lobby, with the signed-in gamers (at most maxLocalGamers) in it.
        /// </summary>
        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            lock (sync)
            {
                NetworkSession session = new NetworkSession(null, sessionType, maxGamers, privateGamerSlots);
                sessions.Add(session);
                session.AddView(maxLocalGamers);
                return session;
            }
        }

        /// <summary>
        /// The sessions of that type created in this process that are in the lobby or let gamers
        /// join while playing.
        /// </summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties)
        {
            lock (sync)
            {
                List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
                foreach (NetworkSession session in sessions)
                {
                    if (session.sessionType == sessionType &&
                        (session.sessionState == NetworkSessionState.Lobby || session.allowJoinInProgress))
                    {
                        int gamerCount = 0;
                        foreach (NetworkSession view in session.views)
                        {
                            gamerCount += view.localGamers.Count;
                        }
                        found.Add(new AvailableNetworkSession(session, maxLocalGamers,
                            session.maxGamers - session.privateGamerSlots - gamerCount));
                    }
                }
                return new AvailableNetworkSessionCollection(found);
            }
        }

        /// <summary>
        /// Joins a found session as a new view with the signed-in gamers.
        /// </summary>
        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            lock (sync)
            {
                NetworkSession host = availableSession.Session;
                NetworkSession session = new NetworkSession(host, host.sessionType, host.maxGamers, host.privateGamerSlots);
                session.AddView(availableSession.MaxLocalGamers);
                return session;
            }
        }

        public void StartGame()
        {
            this.host.sessionState = NetworkSessionState.Playing;
        }

        /// <summary>
        /// Raises the joined and left events that arrived since the last Update.
        /// </summary>
        public void Update()
        {
            List<EventArgs> arrived;
            lock (sync)
            {
                arrived = new List<EventArgs>(this.pendingEvents);
                this.pendingEvents.Clear();
            }

            foreach (EventArgs args in arrived)
            {
                if (args is GamerJoinedEventArgs)
                {
                    if (this.GamerJoined != null)
                    {
                        this.GamerJoined(this, (GamerJoinedEventArgs)args);
                    }
                }
                else if (this.GamerLeft != null)
                {
                    this.GamerLeft(this, (GamerLeftEventArgs)args);
                }
            }
        }

        /// <summary>
        /// Leaves the session; the other views see this view's gamers leave.
        /// </summary>
        public void Dispose()
        {
            lock (sync)
            {
                if (!this.host.views.Remove(this))
                {
                    return;
                }

                foreach (NetworkSession view in this.host.views)
                {
                    foreach (LocalNetworkGamer gamer in this.localGamers)
                    {
                        view.pendingEvents.Add(new GamerLeftEventArgs(view.remoteGamers[gamer]));
                        view.remoteGamers.Remove(gamer);
                    }
                }

                if (this.host.views.Count == 0)
                {
                    sessions.Remove(this.host);
                }
            }
        }

        internal void Deliver(LocalNetworkGamer sender, byte[] packet)
        {
            lock (sync)
            {
                foreach (NetworkSession view in this.host.views)
                {
                    NetworkGamer seenSender = view == this ? sender : view.remoteGamers[sender];
                    foreach (LocalNetworkGamer gamer in view.localGamers)
                    {
                        gamer.Enqueue(packet, seenSender);
                    }
                }
            }
        }

        private void AddView(int maxLocalGamers)
        {
            foreach (NetworkSession view in this.host.views)
            {
                foreach (LocalNetworkGamer gamer in view.localGamers)
                {
                    NetworkGamer remote = new NetworkGamer(gamer.Gamertag, false);
                    this.remoteGamers.Add(gamer, remote);
                    this.pendingEvents.Add(new GamerJoinedEventArgs(remote));
                }
            }

            this.host.views.Add(this);

            for (int i = 0; i < Gamer.SignedInGamers.Count && i < maxLocalGamers; i++)
            {
                LocalNetworkGamer gamer = new LocalNetworkGamer(this, Gamer.SignedInGamers[i].Gamertag);
                this.localGamers.Add(gamer);

                foreach (NetworkSession view in this.host.views)
                {
                    NetworkGamer seen = gamer;
                    if (view != this)
                    {
                        seen = new NetworkGamer(gamer.Gamertag, false);
                        view.remoteGamers.Add(gamer, seen);
                    }
                    view.pendingEvents.Add(new GamerJoinedEventArgs(seen));
                }
            }
        }
    }
}

// Stand-in for the XNA 3.1 namespace Microsoft.Xna.Framework.GamerServices, which no package
// serves. There is no Live service and no marketplace here: the game stays a trial (unpaid),
// the machine's user is the one gamer, signed in on the first controller and to the in-process
// session stand-in (Net.cs), and the storage device selector picks the one device there is
// (see Storage.cs).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

[assembly: InternalsVisibleTo("MeteorSwarm.Tests")]

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The system user interface.
    /// </summary>
    public static class Guide
    {
        /// <summary>
        /// True: nothing has been bought. Only tests change it (the setter is internal and seen by
        /// the test assembly alone).
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>
        /// There is no marketplace here: nothing is offered or bought, so IsTrialMode stays true.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Selects the storage device: the data folder, made here when it does not exist. Completes
        /// at once and calls the callback before returning; throws when the folder cannot be made.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            string rootPath = StorageDevice.DefaultRootPath;
            System.IO.Directory.CreateDirectory(rootPath);

            StorageDeviceSelection selection = new StorageDeviceSelection(new StorageDevice(rootPath), state);
            if (callback != null)
            {
                callback(selection);
            }
            return selection;
        }

        /// <summary>
        /// The device chosen by the selector.
        /// </summary>
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((StorageDeviceSelection)result).Device;
        }

        private sealed class StorageDeviceSelection : IAsyncResult
        {
            private ManualResetEvent waitHandle;

            public StorageDeviceSelection(StorageDevice device, object state)
            {
                this.Device = device;
                this.AsyncState = state;
            }

            public StorageDevice Device { get; private set; }

            public object AsyncState { get; private set; }

            public WaitHandle AsyncWaitHandle
            {
                get { return this.waitHandle ?? (this.waitHandle = new ManualResetEvent(true)); }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }
    }

    /// <summary>
    /// A player known by a gamertag.
    /// </summary>
    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers =
            new SignedInGamerCollection(new SignedInGamer(Environment.UserName, PlayerIndex.One));

        protected Gamer(string gamertag)
        {
            this.Gamertag = gamertag;
        }

        /// <summary>
        /// The gamers signed in on this machine's controllers.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        public string Gamertag { get; private set; }
    }

    /// <summary>
    /// A gamer signed in on one of this machine's controllers.
    /// </summary>
    public sealed class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
            : base(gamertag)
        {
            this.PlayerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex { get; private set; }

        /// <summary>
        /// True: the online service here is the in-process session stand-in (Net.cs).
        /// </summary>
        public bool IsSignedInToLive
        {
            get { return true; }
        }
    }

    /// <summary>
    /// A read-only list of gamers.
    /// </summary>
    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(IList<T> gamers)
            : base(gamers)
        {
        }
    }

    /// <summary>
    /// The signed-in gamers, also found by controller.
    /// </summary>
    public sealed class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(params SignedInGamer[] gamers)
            : base(new List<SignedInGamer>(gamers))
        {
        }

        /// <summary>
        /// The gamer signed in on that controller, or null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer gamer in this)
                {
                    if (gamer.PlayerIndex == index)
                    {
                        return gamer;
                    }
                }
                return null;
            }
        }
    }
}

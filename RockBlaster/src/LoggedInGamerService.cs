using Microsoft.Xna.Framework;

namespace RockBlaster
{
    /// <summary>
    /// A logged in gamer service that is in charge of managing information about a player who is playing the game.  In this
    /// case, such information consists of the gamer tag of the logged in gamer and the controller index associated with that
    /// player.  In "normal" games, such as XBox games, information about the logged in gamer is retrieved through an API.
    /// However, this game does not use an signed-in gamer service (like XBox Live).  As such, the player who is playing the
    /// game is represented by this class.  Methods elsewhere in the game can set information such as the gamer tag and controller
    /// index.  As such, this class is meant to replace what would normally happen when a player signs into an XBox.
    /// 
    /// At the moment, this game only supports one player, please don't try to change this :(
    /// 
    /// Created: 10/31/10
    /// </summary>
    public class LoggedInGamerService : ILoggedInGamerService
    {
        #region declarations
        /// <summary>
        /// This holds the single local player. The values are set only through SignIn and are kept
        /// after SignOut.
        /// </summary>
        private string gamerTag;
        private PlayerIndex controllerIndex;
        private bool signedIn;
        #endregion

        #region set/get functions
        /// <summary>
        /// The gamer tag associated with the player
        /// </summary>
        public string GamerTag { get { return gamerTag; } }

        /// <summary>
        /// The controller index associated with the player
        /// </summary>
        public PlayerIndex ControllerIndex { get { return controllerIndex; } }

        /// <summary>
        /// States whether the player is currently "logged in"
        /// </summary>
        public bool SignedIn { get { return signedIn; } }

        #endregion

        #region public functions
        /// <summary>
        /// Sets the gamertag and index for this player.  Although this game only currently supports a single
        /// player, the controller index is set anyways to allow easier upgrades in the future
        /// </summary>
        /// <param name="gamerTag">The gamer tag associated with the player</param>
        /// <param name="controllerIndex">The controller index associated with the player</param>
        public void SignIn(string gamerTag, PlayerIndex controllerIndex)
        {
            // Signing in again simply overwrites the previous gamer tag and controller index.
            // Nothing checks whether a player is already signed in.
            this.gamerTag = gamerTag;
            this.controllerIndex = controllerIndex;
            this.signedIn = true;
        }

        /// <summary>
        /// Signs the player out - note this simply deactivates the player but doesnt set
        /// the gamertag or controllerindex to null (assumes code elsewhere simply wont use these
        /// values in the absence of a signed in player)
        /// </summary>
        public void SignOut()
        {
            // GamerTag and ControllerIndex keep their last values after signing out. Callers must
            // check SignedIn before trusting them.
            this.signedIn = false;
        }
        #endregion
    }
}

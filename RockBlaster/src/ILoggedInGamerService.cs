using Microsoft.Xna.Framework;

namespace RockBlaster
{
    /// <summary>
    /// This interface provides access to the logged in gamer tags.
    /// </summary>
    public interface ILoggedInGamerService
    {
        /// <summary>
        /// Signs the user in
        /// </summary>
        /// <param name="gamerTag">String gamerTag to register with</param>
        /// <param name="controllerIndex">The controller signing in</param>
        void SignIn(string gamerTag, PlayerIndex controllerIndex);

        /// <summary>
        /// Signs the user out
        /// </summary>
        void SignOut();

        /// <summary>
        /// String representation of the last signed in user
        /// </summary>
        string GamerTag { get; }

        /// <summary>
        /// The controller index of the last signed in user
        /// </summary>
        PlayerIndex ControllerIndex { get; }

        /// <summary>
        /// Returns true if this has been signed in
        /// </summary>
        bool SignedIn { get; }
    }
}

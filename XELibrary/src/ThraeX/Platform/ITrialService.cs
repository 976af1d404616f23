using Microsoft.Xna.Framework;

namespace ThraeX.Platform
{
    /// <summary>
    /// Whether the game is a trial, and what a player may do about it.
    /// </summary>
    public interface ITrialService
    {
        /// <summary>
        /// True until the full version has been bought.
        /// </summary>
        bool IsTrialMode { get; }

        /// <summary>
        /// A gamer is signed in on that controller and so may be offered the purchase.
        /// </summary>
        bool CanPurchaseContent(PlayerIndex player);

        /// <summary>
        /// The gamer on that controller is signed in to Live.
        /// </summary>
        bool CanUseOnlineSessions(PlayerIndex player);

        /// <summary>
        /// Shows the marketplace offer for the game.
        /// </summary>
        void ShowMarketplace(PlayerIndex player);
    }
}

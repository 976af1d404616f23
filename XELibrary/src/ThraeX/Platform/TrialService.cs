/*
 * Answers the trial questions by asking the Guide and the signed-in gamer list on each call. It
 * keeps no state of its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace ThraeX.Platform
{
    /// <summary>
    /// Trial checks through the Guide and the signed-in gamers.
    /// </summary>
    public class TrialService : ITrialService
    {
        #region ITrialService Members
        public bool IsTrialMode
        {
            get { return Guide.IsTrialMode; }
        }

        public bool CanPurchaseContent(PlayerIndex player)
        {
            return Gamer.SignedInGamers[player] != null;
        }

        public bool CanUseOnlineSessions(PlayerIndex player)
        {
            // No signed-in gamer on that controller gives null, which counts as not able to go
            // online.
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            return gamer != null && gamer.IsSignedInToLive;
        }

        public void ShowMarketplace(PlayerIndex player)
        {
            Guide.ShowMarketplace(player);
        }
        #endregion
    }
}

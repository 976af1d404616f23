using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using RockBlaster;
using RockBlaster.Scores;
using ThraeX.Platform;
using Xunit;

namespace MeteorSwarm.Tests
{
    public class ScoreSharingTests
    {
        /// <summary>
        /// Two copies of the game's sharing service, as the start joins them: the trial keeps both
        /// offline; once paid, the first hosts a session, the second joins it, and a score the
        /// first submits lands in the second's table but not again in its own. A score submitted
        /// before connecting waits for the session; a disconnect ends it at once. A connection is
        /// under way from the call on, so the next screen's check starts no second one.
        /// </summary>
        [Fact]
        public void OnlyAPaidGameSharesAndASubmittedScoreReachesTheOtherPlayersTable()
        {
            Game game = (Game)RuntimeHelpers.GetUninitializedObject(typeof(RockBlaster.MeteorSwarm));
            GC.SuppressFinalize(game);
            HighScoreService hostScores = new HighScoreService(10, "highscores.xml", null);
            HighScoreService guestScores = new HighScoreService(10, "highscores.xml", null);
            XboxLiveScoreSharingComponent hostComponent = new XboxLiveScoreSharingComponent(game);
            XboxLiveScoreSharingComponent guestComponent = new XboxLiveScoreSharingComponent(game);
            hostComponent.Initialize();
            guestComponent.Initialize();
            XboxLiveHighScoreSharingService host = new XboxLiveHighScoreSharingService(hostScores, new TrialService(), hostComponent);
            XboxLiveHighScoreSharingService guest = new XboxLiveHighScoreSharingService(guestScores, new TrialService(), guestComponent);

            Assert.False(host.CanConnectToService(PlayerIndex.One));

            Guide.IsTrialMode = false;
            try
            {
                Assert.True(host.CanConnectToService(PlayerIndex.One));
                host.ConnectToService();
                Assert.True(host.ConnectingToService || host.ConnectedToService, "a screen that asks at once would start a second session");
                WaitUntil(() => host.ConnectedToService && hostComponent.CurrentSession.SessionState == Microsoft.Xna.Framework.Net.NetworkSessionState.Playing);
                guest.SubmitScore("Classic", new HighScoreEntry("GUEST", 888888, "9"));
                guest.ConnectToService();
                WaitUntil(() => guest.ConnectedToService && hostComponent.LocalGamer.IsDataAvailable);

                host.SubmitScore("Survival", new HighScoreEntry("HOST", 999999, "07"));
                hostComponent.Update(new GameTime());
                // One packet a frame: the guest's own queued score comes back to it first.
                guestComponent.Update(new GameTime());
                guestComponent.Update(new GameTime());

                HighScoreEntry top = guestScores.LocalHighScoreCollection.GetHighScoreTableForMode("Survival").HighScores[0];
                Assert.Equal("HOST", top.Name);
                Assert.Equal(999999, top.Score);
                Assert.NotEqual("HOST", hostScores.LocalHighScoreCollection.GetHighScoreTableForMode("Survival").HighScores[0].Name);
                Assert.True(guestScores.HighScoreSaveRequired);

                hostComponent.Update(new GameTime());
                Assert.Equal("GUEST", hostScores.LocalHighScoreCollection.GetHighScoreTableForMode("Classic").HighScores[0].Name);

                host.DisconnectFromService();
                Assert.False(host.ConnectedToService);
            }
            finally
            {
                Guide.IsTrialMode = true;
                host.DisconnectFromService();
                guest.DisconnectFromService();
            }
        }

        private static void WaitUntil(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(10);
            }
            Assert.True(condition());
        }
    }
}

/*
 * Tests ThraeX's input mapper, title storage and trial service on their own, with no running game.
 * GameInputMapper is fed hand-built keyboard states and empty gamepad states over a fixed 100 ms
 * frame, so tap, hold time and release follow from the order of Update calls. The key-mapping test
 * supplies its own IKeyMappingService through a service container. The storage test points
 * XNA_STORAGE_ROOT at a fresh temporary folder and clears it in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using ThraeX.Input;
using ThraeX.Platform;
using ThraeX.Storage;
using Xunit;

namespace MeteorSwarm.Tests
{
    public class ThraeXTests
    {
        /// <summary>
        /// Each Update advances hold timers by 100 ms, so held times come in multiples of 100.
        /// </summary>
        private static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(100));

        private sealed class KeyMapping : IKeyMappingService
        {
            public Dictionary<string, Keys> Keys = new Dictionary<string, Keys>();

            public Keys GetKeyForAction(string action)
            {
                // The dictionary indexer throws KeyNotFoundException for an action that has no
                // mapping.
                return this.Keys[action];
            }
        }

        [Fact]
        public void MenuDirectionTapsOnceThenCountsHoldTimeUntilReset()
        {
            GameInputMapper mapper = new GameInputMapper(PlayerIndex.One);
            KeyboardState down = new KeyboardState(Keys.Down);

            mapper.Update(Frame, down, new GamePadState());
            Assert.True(mapper.MenuDownTap);
            // The first frame down reports a tap, and the hold time starts at zero on that frame.
            Assert.Equal(TimeSpan.Zero, mapper.MenuDownTime);

            mapper.Update(Frame, down, new GamePadState());
            mapper.Update(Frame, down, new GamePadState());
            Assert.False(mapper.MenuDownTap);
            // Two more held frames clear the tap and count 2 × 100 = 200 ms.
            Assert.Equal(TimeSpan.FromMilliseconds(200), mapper.MenuDownTime);

            mapper.ResetMenuPresses();
            mapper.Update(Frame, down, new GamePadState());
            // After the reset, the next held frame counts from zero again, to 100 ms.
            Assert.Equal(TimeSpan.FromMilliseconds(100), mapper.MenuDownTime);

            mapper.Update(Frame, new KeyboardState(), new GamePadState());
            // Releasing the key sets the hold time straight back to zero.
            Assert.Equal(TimeSpan.Zero, mapper.MenuDownTime);
        }

        [Fact]
        public void AcceptFiresOnPressOnly()
        {
            GameInputMapper mapper = new GameInputMapper(PlayerIndex.One);

            mapper.Update(Frame, new KeyboardState(Keys.Enter), new GamePadState());
            Assert.True(mapper.MenuAccept);
            // A single Enter press sets both the menu-accept and game-start results.
            Assert.True(mapper.GameStart);

            mapper.Update(Frame, new KeyboardState(Keys.Enter), new GamePadState());
            // Enter still held on the next frame gives no second accept.
            Assert.False(mapper.MenuAccept);
        }

        [Fact]
        public void ActionKeyComesFromTheMappingAndFiresOnRelease()
        {
            GameServiceContainer services = new GameServiceContainer();
            KeyMapping mapping = new KeyMapping();
            mapping.Keys["FireWeapon"] = Keys.F;
            services.AddService(typeof(IKeyMappingService), mapping);
            // The mapper finds the key mapping through its Services container.
            GameInputMapper mapper = new GameInputMapper(PlayerIndex.One) { Services = services };

            Keys fire = mapper.GetKeyForAction("FireWeapon");
            Assert.Equal(Keys.F, fire);

            mapper.Update(Frame, new KeyboardState(Keys.F), new GamePadState());
            // The key is down on this frame, so it has not been released yet.
            Assert.False(mapper.IsKeyReleased(fire));

            mapper.Update(Frame, new KeyboardState(), new GamePadState());
            // The release shows on the frame after the key goes up.
            Assert.True(mapper.IsKeyReleased(fire));
        }

        [Fact]
        public void MountedTitleStorageKeepsAFileInTheTitleFolder()
        {
            string root = Path.Combine(Path.GetTempPath(), "thraex-" + Guid.NewGuid().ToString("N"));
            // A fresh temporary folder under the process-wide variable, reset in finally.
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", root);
            try
            {
                // Only the game's class names the title folder; a disposed Game would shut the
                // process's audio down for the other tests.
                Game game = (Game)RuntimeHelpers.GetUninitializedObject(typeof(Game));
                GC.SuppressFinalize(game);
                StorageService storage = new StorageService(game);
                // Not connected until MountTitleStorage is called.
                Assert.False(storage.TitleStorageConnected);

                storage.MountTitleStorage();
                Assert.Equal(StorageRequestState.Available, storage.RequestStatus);
                Assert.True(storage.TitleStorageConnected);

                using (StorageContainer container = storage.OpenStorageContainerForTitleStorage())
                {
                    // The title folder is the storage root joined with the Game class's name.
                    Assert.Equal(Path.Combine(root, "Game"), container.Path);
                    File.WriteAllText(Path.Combine(container.Path, "scores.xml"), "<scores />");
                }
                // A second container reads the file the first one wrote.
                using (StorageContainer container = storage.OpenStorageContainerForTitleStorage())
                {
                    Assert.Equal("<scores />", File.ReadAllText(Path.Combine(container.Path, "scores.xml")));
                }

                Directory.Delete(root, true);
                // With the folder deleted, the service reports title storage as disconnected.
                Assert.False(storage.TitleStorageConnected);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", null);
            }
        }

        [Fact]
        public void TrialStaysUnpaid()
        {
            TrialService trial = new TrialService();

            trial.ShowMarketplace(PlayerIndex.One);

            // ShowMarketplace leaves the game in trial mode.
            Assert.True(trial.IsTrialMode);
            Assert.True(trial.CanPurchaseContent(PlayerIndex.One));
            Assert.False(trial.CanPurchaseContent(PlayerIndex.Two));
            // Only player one may buy content; player one may also use online sessions.
            Assert.True(trial.CanUseOnlineSessions(PlayerIndex.One));
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using XELibrary.ScreenManager;
using Xunit;

namespace MeteorSwarm.Tests
{
    public class GameStartTests
    {
        private const uint SdlKeyDown = 0x300;
        private const uint SdlKeyUp = 0x301;
        private const int SdlScancodeReturn = 40;
        private const int SdlKeycodeReturn = 13;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int PushEvent(byte[] sdlEvent);

        /// <summary>
        /// Runs the game as a player starts it: the loading screen, the attract screen, Enter as
        /// SDL delivers a key, the loading box and the main menu. A screen that throws ends Run
        /// with its exception.
        /// </summary>
        [Fact]
        public void TheGameStartsAndEnterLeadsFromTheAttractScreenToTheMainMenu()
        {
            string storageRoot = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", storageRoot);
            try
            {
                // The game is not disposed: that would shut the process's audio down for the
                // other tests.
                RockBlaster.MeteorSwarm game = new RockBlaster.MeteorSwarm();
                StartPresser presser = new StartPresser(game, LoadPushEvent());
                game.Components.Add(presser);
                game.Run();

                Assert.True(presser.SawAttractScreen, "the attract screen never became active");
                Assert.True(presser.ReachedMainMenu, "the main menu never opened");
            }
            finally
            {
                Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", null);
                if (Directory.Exists(storageRoot))
                    Directory.Delete(storageRoot, true);
            }
        }

        private static PushEvent LoadPushEvent()
        {
            IntPtr sdl;
            if (!NativeLibrary.TryLoad(Path.Combine(AppContext.BaseDirectory, "runtimes", "linux-x64", "native", "libSDL2-2.0.so.0"), out sdl))
                sdl = NativeLibrary.Load("libSDL2-2.0.so.0");
            return Marshal.GetDelegateForFunctionPointer<PushEvent>(NativeLibrary.GetExport(sdl, "SDL_PushEvent"));
        }

        /// <summary>
        /// Holds Enter for a few frames once the attract screen is active, and ends the game when
        /// the main menu is up or after a minute of frames.
        /// </summary>
        private sealed class StartPresser : GameComponent
        {
            private readonly PushEvent pushEvent;
            private int frames;
            private int pressedAt = -1;

            public StartPresser(Game game, PushEvent pushEvent) : base(game)
            {
                this.pushEvent = pushEvent;
            }

            public bool SawAttractScreen { get; private set; }
            public bool ReachedMainMenu { get; private set; }

            public override void Update(GameTime gameTime)
            {
                this.frames++;
                GameScreen[] screens = this.Game.Components.OfType<ScreenManager>().Single().GetScreens();
                GameScreen top = screens.LastOrDefault();

                if (this.pressedAt < 0 && top != null && top.GetType().Name == "AttractScreen" && top.IsActive)
                {
                    this.SawAttractScreen = true;
                    this.pressedAt = this.frames;
                    Key(SdlKeyDown);
                }
                else if (this.pressedAt > 0 && this.frames == this.pressedAt + 5)
                {
                    Key(SdlKeyUp);
                }

                this.ReachedMainMenu = screens.Any(screen => screen.GetType().Name == "MainMenuScreen");
                if (this.ReachedMainMenu || this.frames > 3600)
                    this.Game.Exit();
            }

            private void Key(uint type)
            {
                byte[] sdlEvent = new byte[56];
                BitConverter.GetBytes(type).CopyTo(sdlEvent, 0);
                sdlEvent[12] = (byte)(type == SdlKeyDown ? 1 : 0);
                BitConverter.GetBytes(SdlScancodeReturn).CopyTo(sdlEvent, 16);
                BitConverter.GetBytes(SdlKeycodeReturn).CopyTo(sdlEvent, 20);
                this.pushEvent(sdlEvent);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using RockBlaster;
using RockBlaster.GameRules;
using RockBlaster.Scores;
using RockBlaster.Screens;
using ThraeX.Platform;
using ThraeX.Storage;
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
        /// Every game the tests start, held so the collector never finalizes one: a finalized
        /// game destroys its window off the game's thread, and the X error that follows ends the
        /// test process.
        /// </summary>
        private static readonly List<Game> StartedGames = new List<Game>();

        /// <summary>
        /// Runs the game as a player starts it: the loading screen, the attract screen, Enter as
        /// SDL delivers a key, the loading box and the main menu. A screen that throws ends Run
        /// with its exception.
        /// </summary>
        [Fact]
        public void TheGameStartsAndEnterLeadsFromTheAttractScreenToTheMainMenu()
        {
            StartPresser presser = new StartPresser();
            bool reachedMainMenu = false;

            RunGame((game, screenManager, gameTime) =>
            {
                presser.Update(screenManager);
                reachedMainMenu = screenManager.GetScreens().Any(screen => screen is MainMenuScreen);
                return reachedMainMenu;
            });

            Assert.True(presser.SawAttractScreen, "the attract screen never became active");
            Assert.True(reachedMainMenu, "the main menu never opened");
        }

        /// <summary>
        /// A finished game that made no high score shows its message, then hands over to the
        /// menus through one loading screen.
        /// </summary>
        [Fact]
        public void GameOverHandsOverToTheMenusOnce()
        {
            ClassicGameRules rules = new ClassicGameRules(new HighScoreCollection("Local", 10).GetHighScoreTableForMode("Classic"), 3, "");
            GameScreen gameOver = null;
            List<GameScreen> loadingScreens = new List<GameScreen>();

            RunGame((game, screenManager, gameTime) =>
            {
                GameScreen[] screens = screenManager.GetScreens();
                if (gameOver == null && screens.LastOrDefault() is AttractScreen && screens.Last().IsActive)
                {
                    gameOver = new GameOverScreen(rules);
                    screenManager.AddScreen(gameOver);
                }

                loadingScreens.AddRange(screens.Where(screen => screen is LoadingScreen && gameOver != null && !loadingScreens.Contains(screen)));
                return gameOver != null && screens.Any(screen => screen is MainMenuScreen);
            });

            Assert.Single(loadingScreens);
        }

        /// <summary>
        /// With storage off, a paid game starts, connects to the session from the attract screen,
        /// and the box that saves a new high score still sends it there, where another player's
        /// copy of the game receives it.
        /// </summary>
        [Fact]
        public void WithoutStorageANewHighScoreIsStillSentToTheSession()
        {
            StartPresser presser = new StartPresser();
            IHighScoreSharingService sharing = null;
            XboxLiveScoreSharingComponent guestComponent = null;
            XboxLiveHighScoreSharingService guest = null;
            HighScoreService guestScores = new HighScoreService(10, "highscores.xml", null);
            int boxFrames = -1;

            Guide.IsTrialMode = false;
            try
            {
                RunGame((game, screenManager, gameTime) =>
                {
                    if (sharing == null && screenManager.GetScreens().LastOrDefault() is AttractScreen)
                    {
                        ((StorageService)game.Services.GetService(typeof(IStorageService))).Enabled = false;
                        sharing = (IHighScoreSharingService)game.Services.GetService(typeof(IHighScoreSharingService));
                    }

                    presser.Update(screenManager);
                    if (guest == null && sharing != null && sharing.ConnectedToService)
                    {
                        guestComponent = new XboxLiveScoreSharingComponent(game);
                        guestComponent.Initialize();
                        guest = new XboxLiveHighScoreSharingService(guestScores, new TrialService(), guestComponent);
                        guest.ConnectToService();
                    }
                    else if (boxFrames < 0 && guest != null && guest.ConnectedToService)
                    {
                        IHighScoreService highScores = (IHighScoreService)game.Services.GetService(typeof(IHighScoreService));
                        int position = highScores.LocalHighScoreCollection.GetHighScoreTableForMode("Classic").InsertHighScore("ACE", 999999, "9");
                        screenManager.AddScreen(new LoadingBoxScreen("Classic", position));
                        boxFrames = 0;
                    }
                    else if (boxFrames >= 0)
                    {
                        guestComponent.Update(gameTime);
                        boxFrames++;
                    }

                    return boxFrames > 120 || guestScores.HighScoreSaveRequired;
                });

                Assert.Equal("ACE", guestScores.LocalHighScoreCollection.GetHighScoreTableForMode("Classic").HighScores[0].Name);
            }
            finally
            {
                Guide.IsTrialMode = true;
                if (guest != null)
                    guest.DisconnectFromService();
                if (sharing != null)
                    sharing.DisconnectFromService();
            }
        }

        /// <summary>
        /// Runs the game with its storage in a folder of its own until step, called every frame
        /// with the game's screen manager, returns true or a minute of frames has passed.
        /// </summary>
        private static void RunGame(Func<Game, ScreenManager, GameTime, bool> step)
        {
            string storageRoot = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", storageRoot);
            try
            {
                // The game is not disposed: that would shut the process's audio down for the
                // other tests.
                RockBlaster.MeteorSwarm game = new RockBlaster.MeteorSwarm();
                game.Components.Add(new Driver(game, step));
                StartedGames.Add(game);
                game.Run();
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
        /// Holds Enter once the attract screen is active, for at least five frames and until the
        /// game's keyboard state has read it down: a stalled frame makes MonoGame run several
        /// Updates in one tick without reading the SDL events between them.
        /// </summary>
        private sealed class StartPresser
        {
            private readonly PushEvent pushEvent = LoadPushEvent();
            private int frames;
            private int pressedAt = -1;

            public bool SawAttractScreen { get; private set; }

            public void Update(ScreenManager screenManager)
            {
                this.frames++;
                GameScreen top = screenManager.GetScreens().LastOrDefault();

                if (this.pressedAt < 0 && top is AttractScreen && top.IsActive)
                {
                    this.SawAttractScreen = true;
                    this.pressedAt = this.frames;
                    Key(SdlKeyDown);
                }
                else if (this.pressedAt > 0 && this.frames >= this.pressedAt + 5 && Keyboard.GetState().IsKeyDown(Keys.Enter))
                {
                    this.pressedAt = 0;
                    Key(SdlKeyUp);
                }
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

        /// <summary>
        /// Calls the step every frame and ends the game when it returns true or after a minute of
        /// frames.
        /// </summary>
        private sealed class Driver : GameComponent
        {
            private readonly Func<Game, ScreenManager, GameTime, bool> step;
            private int frames;

            public Driver(Game game, Func<Game, ScreenManager, GameTime, bool> step) : base(game)
            {
                this.step = step;
            }

            public override void Update(GameTime gameTime)
            {
                this.frames++;
                if (this.step(this.Game, this.Game.Components.OfType<ScreenManager>().Single(), gameTime) || this.frames > 3600)
                    this.Game.Exit();
            }
        }
    }
}

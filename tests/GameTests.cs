/*
 * Exercises the game's rules, managers, storage-backed services and player against real objects,
 * with no graphics device and a shared audio manager. The constructor points XNA_STORAGE_ROOT at a
 * fresh temporary folder for each test, and Dispose clears the variable and deletes that folder.
 * Because the variable is process-wide, the assembly attribute turns off parallel runs. Rules
 * tests go through Wire, which stores a new AsteroidManager and Player in the asteroids and player
 * fields and hands both to the rules, so ShootEveryRock and the assertions read the same rocks the
 * rules see. Storage tests reach title storage through MountedStorage and plant unreadable files
 * with WriteToContainer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using RockBlaster;
using RockBlaster.GameRules;
using RockBlaster.Particles;
using ThraeX.Storage;
using XELibrary;
using Xunit;

// The storage root is a process-wide environment variable and MonoGame keeps one Game at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MeteorSwarm.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and calls Dispose after it, so every instance field
    /// below belongs to one test.
    /// </summary>
    public class GameTests : IDisposable
    {
        // GameConstants is internal to the game, so the few values used here are repeated.
        private const string MeteorSwarmMode = "MeteorSwarm";
        private const string SurvivalMode = "Survival";
        private const string ClassicMode = "Classic";
        private const int MaxBullets = 6;
        /// <summary>
        /// The three modes the collection is expected to hold tables for; the table-name test
        /// reorders and repeats these entries to build its matching and failing cases.
        /// </summary>
        private static readonly string[] EnabledModes = { MeteorSwarmMode, ClassicMode, SurvivalMode };

        /// <summary>
        /// Frame sets only the elapsed time, with a zero total, so each Update given Second
        /// advances the timers by exactly one second.
        /// </summary>
        private static readonly GameTime Second = Frame(1);
        /// <summary>
        /// Static, so the audio banks are loaded once for the class and shared by every manager and
        /// player the tests build.
        /// </summary>
        private static readonly AudioManager Audio = LoadSilentBanks();

        /// <summary>
        /// A GUID in N format gives a unique folder name, so one test's saved files are not seen by
        /// another.
        /// </summary>
        private readonly string storageRoot = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Used by every manager and player built in a test, so rocks, bullets and the ship share
        /// the same bounds.
        /// </summary>
        private readonly BoundsService bounds = new BoundsService(
            new BoundsRectangle { left = -7200, top = 4000, right = 7200, bottom = -4000 }, 250);

        /// <summary>
        /// Set by Wire, or directly by the split test; ShootEveryRock reads this field, so it must
        /// only be called after Wire.
        /// </summary>
        private AsteroidManager asteroids;
        private Player player;

        public GameTests()
        {
            // Set before any test body runs, so MountedStorage resolves title storage under this
            // instance's folder.
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", storageRoot);
        }

        public void Dispose()
        {
            // The folder is deleted only if a test created it; tests that never mount storage
            // leave nothing behind.
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", null);
            if (Directory.Exists(storageRoot))
                Directory.Delete(storageRoot, true);
        }

        [Fact]
        public void MeteorSwarmPaysUnspentSecondsAndStandStillBonusOnlyWhenTheWaveIsCleared()
        {
            // The rules are created by reflection from the type's name. Their arguments are the
            // mode's high score table, 3, which the later Lives checks show to be the starting
            // lives, and an empty string.
            AbstractGameRules rules = Wire((AbstractGameRules)Activator.CreateInstance(
                typeof(AbstractGameRules).Assembly.GetType("RockBlaster.GameRules.MeteorSwarmGameRules", true),
                Table(MeteorSwarmMode), 3, ""));

            rules.StartNewWave();
            Assert.Equal(4, asteroids.AsteroidsRemaining);
            Assert.Equal(TimeSpan.FromSeconds(30), rules.Time);

            // ShootEveryRock splits each rock and reports each kill to the rules. Until the wave
            // is cleared, the score therefore equals the summed per-size points.
            int rockPoints = ShootEveryRock(rules);
            Assert.Equal(rockPoints, rules.Score);
            Assert.True(rules.HasStatusMessage);

            // The rest window holds the next wave back for three seconds, with the clock stopped.
            for (int i = 0; i < 3; i++)
            {
                Assert.False(rules.IsAsteroidSpawnRequired);
                rules.Update(Second);
            }
            Assert.True(rules.IsAsteroidSpawnRequired);

            rules.StartNewWave();
            // The wave is cleared with all 30 seconds unspent, since the rest window stops the
            // clock, and without the ship moving on wave 1. The bonus is therefore 30 × 150 + 1 ×
            // 500 = 5000 on top of the rock points. Wave 2 then brings 6 rocks and a 35-second
            // clock.
            Assert.Equal(rockPoints + 30 * 150 + 1 * 500, rules.Score);
            Assert.Equal(2, rules.Level);
            Assert.Equal(6, asteroids.AsteroidsRemaining);
            Assert.Equal(TimeSpan.FromSeconds(35), rules.Time);

            // The test expects the extra life from the bonus by the next update, taking the lives
            // from 3 to 4.
            rules.Update(Second);
            Assert.Equal(4, rules.Lives);
            Assert.True(rules.IsExtendPlay);

            rules.KillPlayer();
            Assert.Equal(3, rules.Lives);
            Assert.Equal(PlayerState.DEAD, player.PlayerState);

            // When the clock runs out with rocks left, the next wave comes without any bonus.
            int score = rules.Score;
            // Forty seconds overruns the 35-second clock while six rocks are still up.
            rules.Update(Frame(40));
            Assert.True(rules.IsAsteroidSpawnRequired);
            rules.StartNewWave();
            Assert.Equal(score, rules.Score);
            // Rocks that were not cleared stay: wave 3 adds 8 to the 6 left, and the unchanged
            // score shows that no bonus was paid.
            Assert.Equal(6 + 8, asteroids.AsteroidsRemaining);
        }

        [Fact]
        public void SurvivalScoresTimeAliveTopsUpRocksAndPaysABonusOnlyAfterADeathlessWave()
        {
            SurvivalGameRules rules = Wire(new SurvivalGameRules(Table(SurvivalMode), 3, ""));

            rules.StartNewWave();
            // Survival starts with the weapons locked and the multiplier at 1.
            Assert.False(rules.IsPlayerFiringAllowed);
            Assert.Equal(1, rules.Multiplier);

            for (int i = 0; i < 60; i++)
                rules.Update(Frame(1.0 / 60));
            // Sixty frames of one-sixtieth of a second make one second alive, which the test
            // expects to be worth 25 points.
            Assert.Equal(25, rules.Score);

            rules.KillPlayer();
            Assert.Equal(2, rules.Lives);

            // Thirty seconds ends the wave, so a new one is due.
            rules.Update(Frame(30));
            Assert.True(rules.IsAsteroidSpawnRequired);
            int score = rules.Score;
            rules.StartNewWave();
            Assert.Equal(6, asteroids.AsteroidsRemaining);
            Assert.Equal(2, rules.Multiplier);
            Assert.False(rules.HasStatusMessage);
            // A wave with a death in it pays no bonus: no status message and the same score, while
            // the field grows to 6 rocks and the multiplier rises to 2.
            Assert.Equal(score, rules.Score);

            rules.Update(Frame(30));
            score = rules.Score;
            rules.StartNewWave();
            Assert.Equal(8, asteroids.AsteroidsRemaining);
            Assert.True(rules.HasStatusMessage);
            // A wave without a death pays multiplier × 300, here 2 × 300 = 600, and shows a status
            // message.
            Assert.Equal(score + 2 * 300, rules.Score);
        }

        [Fact]
        public void ClassicKillsInOneShotClimbsALevelPerClearedFieldAndGivesLivesByPoints()
        {
            ClassicGameRules rules = Wire(new ClassicGameRules(Table(ClassicMode), 3, ""));

            rules.StartNewWave();
            // Hit points are off and every rock is large, so one report per rock counts as one
            // kill.
            Assert.False(rules.HitpointsEnabled);
            Assert.All(asteroids.Asteroids, rock => Assert.Equal(AsteroidSize.LARGE, rock.AsteroidSize));

            // Fully split, a large rock is one large, two mediums and four smalls, worth 20 + 2 ×
            // 50 + 4 × 100 = 520 by ShootEveryRock's table. Four of them give 2080.
            Assert.Equal(4 * 520, ShootEveryRock(rules));
            Assert.False(rules.IsAsteroidSpawnRequired);
            // After the field is cleared, the next wave is held back for two one-second updates.
            rules.Update(Second);
            Assert.False(rules.IsAsteroidSpawnRequired);
            rules.Update(Second);
            Assert.True(rules.IsAsteroidSpawnRequired);

            rules.StartNewWave();
            Assert.Equal(2, rules.Level);
            Assert.Equal(6, asteroids.AsteroidsRemaining);

            ShootEveryRock(rules);
            // Ten large rocks over the two waves (4 + 6) give 10 × 520 = 5200 points.
            Assert.Equal(10 * 520, rules.Score);
            rules.Update(Second);
            // The points earn a life by the next update, taking the lives from 3 to 4.
            // IsExtendPlay is already false one update later.
            Assert.Equal(4, rules.Lives);
            Assert.True(rules.IsExtendPlay);
            rules.Update(Second);
            Assert.False(rules.IsExtendPlay);

            for (int i = 0; i < 4; i++)
            {
                // Checked before each death, so the fourth death of the 4 lives is the one that
                // ends the game.
                Assert.False(rules.IsGameOver);
                rules.KillPlayer();
            }
            Assert.True(rules.IsGameOver);
        }

        [Fact]
        public void TutorialWalksFromTheControlsThroughEachModeToTheEnd()
        {
            // A first run: no scores saved yet.
            IHighScoreService highScores = new HighScoreService(10, "highscores.xml", MountedStorage());
            // Passed by ref; the service sits on fresh storage, so no scores are saved yet.
            TutorialGameRules rules = Wire(new TutorialGameRules(ref highScores));

            // During the control hints no wave starts and the weapons stay locked.
            rules.StartNewWave();
            Assert.Equal(0, asteroids.AsteroidsRemaining);
            Assert.False(rules.IsPlayerFiringAllowed);
            // Eleven five-second updates (55 seconds) carry the control hints through until a
            // popup is shown.
            for (int i = 0; i < 11; i++)
                rules.Update(Frame(5));
            Assert.True(rules.HasPopupMessage);

            rules.StartNewWave();
            Assert.Equal(4, asteroids.AsteroidsRemaining);
            rules.Update(Second);
            foreach (AsteroidSize size in new[] { AsteroidSize.LARGE, AsteroidSize.MEDIUM, AsteroidSize.SMALL })
            {
                // Reports one kill of each size with an update after each, to walk the Meteor
                // Swarm hints; the rocks themselves stay on the field.
                rules.KillAsteroid(size);
                rules.Update(Second);
            }
            rules.StartNewWave();
            rules.Update(Second);

            // Every Meteor Swarm hint is shown, so this wave switches to Survival on a cleared field.
            rules.StartNewWave();
            Assert.Equal(4, asteroids.AsteroidsRemaining);
            Assert.False(rules.IsPlayerFiringAllowed);
            // In the Survival part the weapons are locked and the bottom status header reads
            // MULTIPLIER.
            Assert.Equal("MULTIPLIER", rules.BottomCenterStatusHeader);
            rules.Update(Second);
            rules.KillPlayer();
            rules.StartNewWave();
            rules.StartNewWave();
            // A death and two wave starts still leave the tutorial running; a death here does not
            // end the game.
            Assert.False(rules.IsGameOver);

            rules.StartNewWave();
            // The Classic part brings four rocks, all of them large.
            Assert.All(asteroids.Asteroids, rock => Assert.Equal(AsteroidSize.LARGE, rock.AsteroidSize));
            Assert.Equal(4, asteroids.AsteroidsRemaining);
            rules.Update(Second);
            rules.KillAsteroid(AsteroidSize.LARGE);
            rules.StartNewWave();
            // One large kill followed by a wave start still reports the tutorial's name; the next
            // start ends it.
            Assert.Equal("Tutorial", rules.Name);
            rules.StartNewWave();

            Assert.True(rules.IsGameOver);
            // Once the tutorial is over, Name reports Meteor Swarm.
            Assert.Equal(MeteorSwarmMode, rules.Name);
        }

        [Fact]
        public void HighScoresRankTiesAboveAndSurviveASaveAndLoadThroughTitleStorage()
        {
            IStorageService storage = MountedStorage();
            HighScoreService saved = new HighScoreService(5, "highscores.xml", storage);
            saved.LoadHighScoresFromStorage();
            // Loading from empty storage finds no file; InitialiseHighScores then fills default
            // tables of 5 entries each.
            HighScoreUtilities.InitialiseHighScores(saved);

            HighScoreTable table = saved.LocalHighScoreCollection.GetHighScoreTableForMode(ClassicMode);
            // 299 does not make the default Classic table.
            Assert.False(table.IsAHighScore(299));
            // InsertHighScore returns a zero-based position. 1200 ties a default 1200 and goes
            // above it at index 1, pushing the lowest default out of the five.
            Assert.Equal(1, table.InsertHighScore("ACE", 1200, "7"));
            Assert.True(saved.SaveHighScoresToStorage());

            HighScoreService loaded = new HighScoreService(5, "highscores.xml", storage);
            loaded.LoadHighScoresFromStorage();
            HighScoreCollection collection = loaded.LocalHighScoreCollection;
            // The second service reads the file the first one saved, without error, and has
            // exactly one table per enabled mode.
            Assert.False(loaded.ErrorLoadingHighScores);
            Assert.True(CollectionUtilities.VerifyMatchingHighScoreTablesAndAvailableGameModes(
                collection.AvailableHighScoreTableNames, EnabledModes));
            HighScoreEntry[] scores = collection.GetHighScoreTableForMode(ClassicMode).HighScores;
            // The tie order survives the round trip: ACE's 1200 stays above the default 1200,
            // together with its secondary item.
            Assert.Equal(new[] { 1500, 1200, 1200, 900, 600 }, scores.Select(entry => entry.Score));
            Assert.Equal("ACE", scores[1].Name);
            Assert.Equal("7", scores[1].SecondaryItem);
            // Asking for a mode with no table gives null rather than throwing.
            Assert.Null(collection.GetHighScoreTableForMode("Tutorial"));

            // A reset after a load makes tables of the saved length again.
            collection.ClearHighScores();
            // ClearHighScores removes the tables themselves, not just their entries.
            Assert.Empty(collection.AvailableHighScoreTableNames);
            HighScoreUtilities.InitialiseHighScores(loaded);
            // Rebuilt tables take the 5-entry length the service was created with.
            Assert.Equal(5, collection.GetHighScoreTableForMode(SurvivalMode).NumberOfScores);
        }

        [Fact]
        public void UnreadableHighScoreFileIsReportedAsALoadError()
        {
            IStorageService storage = MountedStorage();
            // Plants text that is not XML in the container, under the file name the service reads.
            WriteToContainer(storage, "highscores.xml", "not xml");

            HighScoreService service = new HighScoreService(5, "highscores.xml", storage);
            service.LoadHighScoresFromStorage();

            // A failed parse still counts as loaded, so callers must also check
            // ErrorLoadingHighScores.
            Assert.True(service.HighScoresLoaded);
            Assert.True(service.ErrorLoadingHighScores);
        }

        [Fact]
        public void ConfigurationIsSavedAndLoadedAndFallsBackToDefaults()
        {
            IStorageService storage = MountedStorage();
            GameConfigurationService configuration = new GameConfigurationService(storage);
            configuration.LoadGameConfiguration();
            Assert.True(configuration.ConfigurationLoaded);
            // Without a saved file, loading still succeeds and fire falls back to its default, Z.
            Assert.Equal(Keys.Z, configuration.GameConfiguration.FireWeapon);

            configuration.GameConfiguration.FireWeapon = Keys.Space;
            configuration.GameConfiguration.MusicVolume = 0.25f;
            configuration.GameConfiguration.Fullscreen = true;
            configuration.SaveGameConfiguration();

            GameConfigurationService reloaded = new GameConfigurationService(storage);
            reloaded.LoadGameConfiguration();
            // GetKeyForAction looks the action up by name and returns the value that was saved.
            Assert.Equal(Keys.Space, reloaded.GetKeyForAction("FireWeapon"));
            Assert.Equal(0.25f, reloaded.GameConfiguration.MusicVolume);
            Assert.True(reloaded.GameConfiguration.Fullscreen);

            WriteToContainer(storage, "configuration.xml", "not xml");
            reloaded.LoadGameConfiguration();
            // A corrupt file resets the configuration to its defaults rather than keeping the
            // values from the last load, so fire goes back from Space to Z.
            Assert.Equal(Keys.Z, reloaded.GetKeyForAction("FireWeapon"));
        }

        [Fact]
        public void BulletsAreCappedExpireAFrameLateAndGoBackToTheirOwnPool()
        {
            ObjectPool<StandardBullet> standard = new ObjectPool<StandardBullet>(MaxBullets);
            ObjectPool<RapidFireBullet> rapidFire = new ObjectPool<RapidFireBullet>(MaxBullets);
            // Each pool is filled up front; the manager draws standard bullets from one pool and
            // rapid-fire bullets from the other.
            for (int i = 0; i < MaxBullets; i++)
            {
                standard.PutObjectInPool(new StandardBullet(null, null, 40));
                rapidFire.PutObjectInPool(new RapidFireBullet(null, null, 40));
            }
            BulletManager bullets = new BulletManager(standard, rapidFire, Audio, bounds, null);

            // The loop runs seven times (0 to 6). With the cap at six, the seventh shot adds
            // nothing and the standard pool is left empty.
            for (int i = 0; i <= MaxBullets; i++)
                bullets.FireBullet(Vector3.Zero, Vector3.Zero, 90, 0, 0);
            Assert.Equal(MaxBullets, bullets.Bullets.Length);
            Assert.Equal(0, standard.ObjectsRemaining);

            AbstractBullet first = bullets.Bullets[0];
            // Removing a bullet returns it to its pool at once; removing the same bullet again
            // throws ArgumentException.
            bullets.RemoveBullet(first);
            Assert.Equal(1, standard.ObjectsRemaining);
            Assert.Throws<ArgumentException>(() => bullets.RemoveBullet(first));

            // The 2.5-second update drops only the bullet already removed. The one-second update
            // after it clears the other five and refills the standard pool, while the rapid-fire
            // pool was never drawn on.
            bullets.Update(Frame(2.5));
            Assert.Equal(MaxBullets - 1, bullets.Bullets.Length);
            bullets.Update(Second);
            Assert.Empty(bullets.Bullets);
            Assert.Equal(MaxBullets, standard.ObjectsRemaining);
            Assert.Equal(MaxBullets, rapidFire.ObjectsRemaining);
        }

        [Fact]
        public void ShotRocksSplitIntoTwoOfTheNextSizeDownAtTheirPlace()
        {
            // A pool of only 5 rocks, so the later wave asks for more rocks than are free.
            asteroids = new AsteroidManager(null, null, null, new RandomNumberService(), bounds, Audio, new Projectile(Particles()), 5);
            asteroids.StartNewWave(1, AsteroidSize.LARGE);
            Asteroid large = asteroids.Asteroids[0];
            Vector3 location = large.Location;

            // The two mediums each get 4 hit points and start at the large rock's location.
            asteroids.RemoveAsteroidAndReplaceWithSmallerAsteroids(large);
            Asteroid[] mediums = asteroids.Asteroids;
            Assert.Equal(2, mediums.Length);
            Assert.All(mediums, rock =>
            {
                Assert.Equal(AsteroidSize.MEDIUM, rock.AsteroidSize);
                Assert.Equal(4, rock.HitPoints);
                Assert.Equal(location, rock.Location);
            });

            asteroids.RemoveAsteroidAndReplaceWithSmallerAsteroids(mediums[0]);
            Asteroid small = asteroids.Asteroids.First(rock => rock.AsteroidSize == AsteroidSize.SMALL);
            // Splitting one medium leaves one medium and two smalls, 3 in all.
            Assert.Equal(3, asteroids.AsteroidsRemaining);

            asteroids.RemoveAsteroidAndReplaceWithSmallerAsteroids(small);
            // A small rock leaves no pieces, so the count drops from 3 to 2.
            Assert.Equal(2, asteroids.AsteroidsRemaining);

            // A wave or a split asks for more rocks than the pool holds: only what it has joins.
            asteroids.StartNewWave(4, AsteroidSize.LARGE);
            // With 2 rocks live in a pool of 5, a wave of 4 adds only 3.
            Assert.Equal(5, asteroids.AsteroidsRemaining);
            asteroids.RemoveAsteroidAndReplaceWithSmallerAsteroids(asteroids.Asteroids.Last());
            // With no rock free, the split only removes its rock, so the count drops from 5 to 4.
            Assert.Equal(4, asteroids.AsteroidsRemaining);
            // An update over the full field must not throw.
            asteroids.Update(Second);
        }

        [Fact]
        public void HyperspaceMovesTheShipWhileItIsHiddenAndBringsItBackAlive()
        {
            Player ship = NewPlayer();
            Vector3 location = ship.PlayerGameObject.Location;
            GameTime frame = Frame(1.0 / 60);

            ship.EnterHyperspace(frame);
            // 3 × 60 + 2 = 182 frames of one-sixtieth of a second, just over three seconds after
            // the jump.
            for (int i = 0; i < 3 * 60 + 2; i++)
                ship.Update(frame);

            Assert.Equal(PlayerState.ALIVE, ship.PlayerState);
            Assert.NotEqual(location, ship.PlayerGameObject.Location);
        }

        [Fact]
        public void TableNamesMustMatchTheEnabledModesOneForOne()
        {
            string[] modes = EnabledModes;

            // Order does not matter, but a repeated name or a missing mode makes the check fail.
            Assert.True(CollectionUtilities.VerifyMatchingHighScoreTablesAndAvailableGameModes(
                new List<string> { modes[2], modes[1], modes[0] }, modes));
            Assert.False(CollectionUtilities.VerifyMatchingHighScoreTablesAndAvailableGameModes(
                new List<string> { modes[0], modes[0], modes[1] }, modes));
            Assert.False(CollectionUtilities.VerifyMatchingHighScoreTablesAndAvailableGameModes(modes.Take(2).ToList(), modes));
        }

        /// <summary>
        /// Hands the rules a live asteroid manager and player, as GameplayScreen does.
        /// </summary>
        private T Wire<T>(T rules) where T : AbstractGameRules
        {
            // 250 pooled rocks is far more than the 14 that the largest field in these tests
            // holds.
            asteroids = new AsteroidManager(null, null, null, new RandomNumberService(), bounds, Audio,
                new Projectile(Particles()), 250);
            player = NewPlayer();

            // Both are replaced on every call, so each test starts from an empty field and a new
            // ship.
            rules.Player = player;
            rules.AsteroidManager = asteroids;
            return rules;
        }

        /// <summary>
        /// Shoots rocks until the field is clear and returns the points the kills are worth.
        /// </summary>
        private int ShootEveryRock(AbstractGameRules rules)
        {
            int points = 0;
            // Always takes the first rock; pieces that a split adds are picked up on later passes,
            // so the loop ends only once every small rock is gone.
            while (asteroids.AsteroidsRemaining > 0)
            {
                Asteroid rock = asteroids.Asteroids[0];
                // Points per size: large 20, medium 50, small 100. The rules tests compare the
                // score against this sum.
                points += rock.AsteroidSize == AsteroidSize.LARGE ? 20
                    : rock.AsteroidSize == AsteroidSize.MEDIUM ? 50 : 100;
                asteroids.RemoveAsteroidAndReplaceWithSmallerAsteroids(rock);
                // The kill is reported after the split, with the size of the rock that was
                // removed.
                rules.KillAsteroid(rock.AsteroidSize);
            }
            return points;
        }

        /// <summary>
        /// A player after its first update, which starts the engine cue a death or jump stops.
        /// </summary>
        private Player NewPlayer()
        {
            Player ship = new Player(bounds, new RandomNumberService(), null, Audio, new GameObject(null, null, 175),
                new Projectile(Particles(), 20), new Projectile(Particles(), 2), new Projectile(Particles(), 30));
            // One update of Second brings the ship to the state that Hyperspace and KillPlayer are
            // tested from.
            ship.Update(Second);
            return ship;
        }

        private static HighScoreTable Table(string mode)
        {
            // A new local collection of 10-entry tables for each call, so the rules never share a
            // table.
            return new HighScoreCollection("Local", 10).GetHighScoreTableForMode(mode);
        }

        private static GameTime Frame(double seconds)
        {
            // Zero total time, with the elapsed time set from the given seconds.
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        private static IStorageService MountedStorage()
        {
            // The game object only names the title folder. A real Game is not made: disposing
            // one shuts the process's audio down.
            Game title = (Game)RuntimeHelpers.GetUninitializedObject(typeof(RockBlaster.MeteorSwarm));
            // The object was never constructed, so its finalizer is suppressed to keep it from
            // running over unset fields.
            GC.SuppressFinalize(title);
            StorageService storage = new StorageService(title);
            // Mounted before it is returned, so callers can open the container straight away.
            storage.MountTitleStorage();
            return storage;
        }

        private static void WriteToContainer(IStorageService storage, string file, string text)
        {
            // The container is disposed as soon as the file is written.
            using (Microsoft.Xna.Framework.Storage.StorageContainer container = storage.OpenStorageContainerForTitleStorage())
            {
                File.WriteAllText(Path.Combine(container.Path, file), text);
            }
        }

        /// <summary>
        /// A particle system with its settings and buffer but no texture, for updates without a
        /// graphics device.
        /// </summary>
        private static ParticleSystem Particles()
        {
            ParticleSystem particles = new UndrawnParticleSystem();
            particles.Initialize();
            return particles;
        }

        private class UndrawnParticleSystem : ParticleSystem
        {
            /// <summary>
            /// Both base arguments are null, and the empty LoadContent override means no texture is
            /// ever loaded.
            /// </summary>
            public UndrawnParticleSystem() : base(null, null) { }

            protected override void LoadContent() { }
        }

        /// <summary>
        /// The game's placeholder XACT banks, which the build copies to Content/Audio beside the
        /// program.
        /// </summary>
        private static AudioManager LoadSilentBanks()
        {
            // The game argument is null, followed by the paths of the settings, wave and sound
            // banks.
            return new AudioManager(null, Path.Combine("Content", "Audio", "MeteorSwarm.xgs"),
                Path.Combine("Content", "Audio", "MeteorSwarm.xwb"), Path.Combine("Content", "Audio", "MeteorSwarm.xsb"));
        }
    }
}

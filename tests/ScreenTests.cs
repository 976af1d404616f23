/*
 * Checks that the game's text resources resolve and that clearing a Meteor Swarm wave produces the
 * expected bonus messages. Internal types are reached by reflection on the RockBlaster assembly.
 * The second test builds its rules with an AsteroidManager that has null services and an empty
 * pool, and a Player on a no-op audio manager, so a single reported kill completes wave 0 at zero
 * bonus.
 */
using System;
using System.Reflection;
using Microsoft.Xna.Framework.Audio;
using RockBlaster;
using RockBlaster.GameRules;
using XELibrary;
using Xunit;

namespace MeteorSwarm.Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// Any public type of the game finds the assembly; HighScoreCollection is the one used.
        /// </summary>
        private static readonly Assembly RockBlasterAssembly = typeof(HighScoreCollection).Assembly;

        /// <summary>
        /// Every string property of the three resource classes finds a non-empty text in its
        /// embedded resource (a wrong manifest name or a missing key gives null or throws).
        /// </summary>
        [Fact]
        public void EveryResourceStringResolves()
        {
            foreach (string typeName in new[] { "RockBlaster.Screens.UIScreenStrings", "RockBlaster.GameRules.Tutorial", "RockBlaster.GameRules.GameRulesUIStrings" })
            {
                int strings = 0;

                // The true argument makes a type name that is not in the assembly throw instead of
                // returning null.
                foreach (PropertyInfo property in RockBlasterAssembly.GetType(typeName, true).GetProperties(BindingFlags.Static | BindingFlags.NonPublic))
                {
                    if (property.PropertyType != typeof(string))
                        continue;

                    Assert.False(string.IsNullOrEmpty((string)property.GetValue(null)), typeName + "." + property.Name);
                    strings++;
                }

                // Fails a class that has no string properties, so it cannot pass without checking
                // anything.
                Assert.True(strings > 0, typeName);
            }
        }

        /// <summary>
        /// Clearing the last meteor of a wave without moving formats the three Meteor Swarm
        /// messages with the arguments the rules pass.
        /// </summary>
        [Fact]
        public void ClearingAWaveUnmovedFormatsTheMeteorSwarmBonusMessages()
        {
            HighScoreCollection collection = new HighScoreCollection("Local", 10);
            collection.AddHighScoreTable("MeteorSwarm", 300, "Player", "1");
            AbstractGameRules rules = (AbstractGameRules)Activator.CreateInstance(
                RockBlasterAssembly.GetType("RockBlaster.GameRules.MeteorSwarmGameRules", true),
                collection.GetHighScoreTableForMode("MeteorSwarm"), 3, "");
            // A zero-sized pool and null services; only the rock count matters for this test.
            rules.AsteroidManager = new AsteroidManager(null, null, null, null, null, null, null, 0);
            rules.Player = new Player(null, null, null, new SilentAudioManager(), new GameObject(null, null, 1f), null, null, null);

            rules.KillAsteroid(AsteroidSize.SMALL);

            // The seconds figure is formatted with the current culture, so the expected text
            // matches whatever decimal separator is in use.
            Assert.Equal(new[] { "WAVE 0 COMPLETE", "TIME BONUS: " + 0.0.ToString("0.0") + " SECONDS X 150 = 0", "DEATH BLOSSOM BONUS: WAVE 0 X 500 = 0" },
                rules.StatusMessages);
        }

        /// <summary>
        /// Every member does nothing or returns null or default, so the Player can be built without
        /// sound banks.
        /// </summary>
        private class SilentAudioManager : IAudioManager
        {
            public void LoadSoundBank(string soundBankPath) { }
            public void LoadWaveBank(string waveBankPath) { }
            public void PlaySound(string cueName) { }
            public Cue GetCue(string cueName) { return null; }
            public AudioCategory GetCategory(string categoryName) { return default(AudioCategory); }
            public void SetVolume(string categoryName, float volume) { }
        }
    }
}

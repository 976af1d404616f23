/*
 * Keeps the player's settings and key bindings and saves or loads them as XML in title storage
 * through the injected storage service. The constructor installs defaults, so GameConfiguration
 * always holds a value, even before any load. When title storage is not connected, a save or load
 * does no file work on that call. It may request a mount instead, so callers repeat the call until
 * storage connects. While a load is still waiting for storage, ConfigurationLoaded stays false.
 * GetKeyForAction reads the current configuration on every call, so loaded or edited keys take
 * effect immediately.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using ThraeX.Input;
using ThraeX.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace RockBlaster
{
    /// <summary>
    /// Keeps the player's configuration in GameConstants.CONFIGURATION_FILE in title storage, and
    /// answers the input mappers with the keys it holds.
    /// </summary>
    public class GameConfigurationService : IGameConfigurationService, IKeyMappingService
    {
        #region Instance Variables
        /// <summary>
        /// All disk access goes through this service; when its Enabled is false, nothing is read
        /// from or written to disk.
        /// </summary>
        private IStorageService storageService;
        #endregion

        #region Constructors
        public GameConfigurationService(IStorageService storageService)
        {
            this.storageService = storageService;
            // Becomes true only after a load finds storage disabled or completes against connected
            // storage; until then callers can keep calling LoadGameConfiguration.
            this.ConfigurationLoaded = false;

            // Defaults are in force until a saved configuration is loaded.
            this.InitialiseNewGameConfiguration();
        }
        #endregion

        #region IGameConfigurationService Members
        public bool ConfigurationLoaded { get; private set; }

        public bool CanAccessConfigurationFromDisk
        {
            get { return this.storageService.TitleStorageConnected; }
        }

        public GameConfiguration GameConfiguration { get; private set; }

        public void SaveGameConfiguration()
        {
            // With storage disabled, changes last only for the current run.
            if (!this.storageService.Enabled)
            {
                return;
            }

            if (this.CanAccessConfigurationFromDisk)
            {
                StorageContainer container = this.storageService.OpenStorageContainerForTitleStorage();

                string filePath = Path.Combine(container.Path, GameConstants.CONFIGURATION_FILE);
                FileStream fileStream = null;
                try
                {
                    // FileMode.Create replaces any earlier file, so the file always holds the
                    // whole current configuration and nothing left over from a longer previous
                    // version.
                    fileStream = new FileStream(filePath, FileMode.Create);
                    XmlSerializer serializer = new XmlSerializer(typeof(GameConfiguration));
                    serializer.Serialize(fileStream, this.GameConfiguration);
                }
                finally
                {
                    if (fileStream != null)
                        fileStream.Close();
                    // The container is disposed even when serialization throws, and the exception
                    // still reaches the caller.
                    container.Dispose();
                }
            }
            else
            {
                // Nothing is written on this call. A mount is requested only in the Available or
                // Failed states, so the caller must save again once TitleStorageConnected becomes
                // true.
                if (storageService.RequestStatus == StorageRequestState.Available ||
                    storageService.RequestStatus == StorageRequestState.Failed)
                {
                    this.storageService.MountTitleStorage();
                }
            }
        }

        public void LoadGameConfiguration()
        {
            if (!this.storageService.Enabled)
            {
                // Marking the load done lets the game continue on the defaults set in the
                // constructor.
                this.ConfigurationLoaded = true;
                return;
            }

            if (this.CanAccessConfigurationFromDisk)
            {
                StorageContainer container = this.storageService.OpenStorageContainerForTitleStorage();
                string filePath = Path.Combine(container.Path, GameConstants.CONFIGURATION_FILE);

                // If no file exists yet, the defaults stay and the load still counts as finished.
                if (File.Exists(filePath))
                {
                    FileStream fileStream;
                    try
                    {
                        fileStream = new FileStream(filePath, FileMode.Open);
                    }
                    catch
                    {
                        // An error opening the file goes on to the caller; the container is
                        // closed first.
                        container.Dispose();
                        throw;
                    }

                    try
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(GameConfiguration));
                        this.GameConfiguration = (GameConfiguration)serializer.Deserialize(fileStream);
                    }
                    catch (InvalidOperationException)
                    {
                        // An unreadable file leaves the defaults in force; the next save replaces it.
                        this.InitialiseNewGameConfiguration();
                    }
                    finally
                    {
                        fileStream.Close();
                    }
                }
                container.Dispose();
                // This is reached whether the file was read, was unreadable and replaced by
                // defaults, or was absent.
                this.ConfigurationLoaded = true;
            }
            else
            {
                // ConfigurationLoaded stays false here, so a later call after the mount completes
                // does the actual read.
                if (storageService.RequestStatus == StorageRequestState.Available ||
                    storageService.RequestStatus == StorageRequestState.Failed)
                {
                    this.storageService.MountTitleStorage();
                }
            }
        }

        /// <summary>
        /// This installs a new GameConfiguration object, so anything still holding the old instance
        /// no longer sees the live settings.
        /// </summary>
        public void InitialiseNewGameConfiguration()
        {
            GameConfiguration configuration = new GameConfiguration();
            configuration.Fullscreen = false;
            configuration.MusicVolume = GameConstants.DEFAULT_MUSIC_VOLUME;
            configuration.SoundEffectsVolume = GameConstants.DEFAULT_SFX_VOLUME;
            configuration.TurnLeft = GameConstants.DEFAULT_TURN_LEFT_KEY;
            configuration.TurnRight = GameConstants.DEFAULT_TURN_RIGHT_KEY;
            configuration.ForwardThrust = GameConstants.DEFAULT_THRUST_KEY;
            configuration.FireWeapon = GameConstants.DEFAULT_FIRE_KEY;
            configuration.Hyperspace = GameConstants.DEFAULT_HYPERSPACE_KEY;

            this.GameConfiguration = configuration;
        }
        #endregion

        #region IKeyMappingService Members
        /// <summary>
        /// Compares the action by string value against the five action constants and returns the
        /// key currently bound to it. Any other name, including null, ends in an ArgumentException.
        /// </summary>
        public Keys GetKeyForAction(string action)
        {
            if (action == GameConstants.TURN_LEFT_ACTION)
            {
                return this.GameConfiguration.TurnLeft;
            }
            if (action == GameConstants.TURN_RIGHT_ACTION)
            {
                return this.GameConfiguration.TurnRight;
            }
            if (action == GameConstants.THRUST_ACTION)
            {
                return this.GameConfiguration.ForwardThrust;
            }
            if (action == GameConstants.FIRE_WEAPON_ACTION)
            {
                return this.GameConfiguration.FireWeapon;
            }
            if (action == GameConstants.HYPERSPACE_ACTION)
            {
                return this.GameConfiguration.Hyperspace;
            }

            throw new ArgumentException("Invalid value for action");
        }
        #endregion
    }
}

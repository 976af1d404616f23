using Microsoft.Xna.Framework;

namespace RockBlaster
{
    /// <summary>
    /// This is a game component that provides access to the current game configuration, the options the player has selected.
    /// </summary>
    public interface IGameConfigurationService
    {
        /// <summary>
        /// Defines whether the configuration file has been loaded.
        /// </summary>
        bool ConfigurationLoaded { get; }

        /// <summary>
        /// Defines whether the configuration can be accessed.
        /// </summary>
        /// <remarks>
        /// Errors are usually caused because the game configuration data cannot be accessed.  How this occur varies by platform.  For
        /// example the Xbox360 only has 'StorageDevice' that can contain game data, which is the storage on the Xbox itself.
        /// </remarks>
        bool CanAccessConfigurationFromDisk { get; }

        /// <summary>
        /// Provides access to the game configuration.
        /// </summary>
        GameConfiguration GameConfiguration { get; }

        /// <summary>
        /// Saves the current game configuration to storage.
        /// </summary>
        void SaveGameConfiguration();

        /// <summary>
        /// Loads the game configuration
        /// </summary>
        void LoadGameConfiguration();

        /// <summary>
        /// Creates a default game configuration
        /// </summary>
        void InitialiseNewGameConfiguration();
    }
}

using Microsoft.Xna.Framework.Storage;

namespace ThraeX.Storage
{
    /// <summary>
    /// The title's storage: mounting it and opening its container.
    /// </summary>
    public interface IStorageService
    {
        /// <summary>
        /// False when the game runs without storage.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// A device is mounted and still there, so the container can be opened.
        /// </summary>
        bool TitleStorageConnected { get; }

        StorageRequestState RequestStatus { get; }

        /// <summary>
        /// Asks for a storage device; RequestStatus tells how it went.
        /// </summary>
        void MountTitleStorage();

        /// <summary>
        /// Opens the title's container on the mounted device; the caller disposes it.
        /// </summary>
        StorageContainer OpenStorageContainerForTitleStorage();
    }
}

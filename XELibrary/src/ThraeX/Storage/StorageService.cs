/*
 * Mounts title storage by showing the storage device selector, which returns at once. When the
 * player picks a device, the callback stores it and sets RequestStatus to Available.
 * TitleStorageConnected also checks that the device is still connected. Callers mount, wait for
 * Available, and then open the container, which is named after the game's runtime type. If opening
 * fails, RequestStatus is Failed until a new mount succeeds.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace ThraeX.Storage
{
    /// <summary>
    /// Title storage through the storage device selector; the container is named after the
    /// game's class (MeteorSwarm).
    /// </summary>
    public class StorageService : IStorageService
    {
        #region Fields
        private string titleName;
        private StorageDevice storageDevice;
        #endregion

        #region Constructors
        public StorageService(Game game)
        {
            // Uses the runtime type, so a derived game class gives its own name rather than Game.
            this.titleName = game.GetType().Name;
            this.Enabled = true;
            this.RequestStatus = StorageRequestState.Idle;
        }
        #endregion

        #region IStorageService Members
        public bool Enabled { get; set; }

        public bool TitleStorageConnected
        {
            // The status is checked first, so the device is only read after the callback has set
            // it.
            get { return this.RequestStatus == StorageRequestState.Available && this.storageDevice.IsConnected; }
        }

        public StorageRequestState RequestStatus { get; private set; }

        public void MountTitleStorage()
        {
            try
            {
                Guide.BeginShowStorageDeviceSelector(StorageDeviceSelected, null);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // Only IO and access errors are caught here; any other exception propagates to the
                // caller.
                this.RequestStatus = StorageRequestState.MountRequestFailed;
            }
        }

        public StorageContainer OpenStorageContainerForTitleStorage()
        {
            try
            {
                return this.storageDevice.OpenContainer(this.titleName);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                this.RequestStatus = StorageRequestState.Failed;
                // Rethrows after recording the failure, so the caller still gets the original
                // exception.
                throw;
            }
        }
        #endregion

        #region Private Methods
        private void StorageDeviceSelected(IAsyncResult result)
        {
            this.storageDevice = Guide.EndShowStorageDeviceSelector(result);
            this.RequestStatus = StorageRequestState.Available;
        }
        #endregion
    }
}

/*
 * Contract for choosing storage devices and opening a StorageContainer by title name. Each
 * operation comes in two forms, a general one and one taking a PlayerIndex, covering selection,
 * whether a device is selected or connected, whether the user cancelled selection, and getting the
 * container.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
#endregion

namespace XELibrary
{
  public interface IStorageDeviceService
  {
    bool IsStorageDeviceSelected();
    bool IsStorageDeviceSelectedForPlayer(PlayerIndex playerIndex);

    bool IsStorageDeviceConnected();
    bool IsStorageDeviceForPlayerConnected(PlayerIndex playerIndex);

    StorageContainer GetStorageContainerForStorageDevice(string titleName);
    StorageContainer GetStorageContainerForPlayerStorageDevice(string titleName, PlayerIndex playerIndex);

    void SelectStorageDevice();
    void SelectStorageDeviceForPlayer(PlayerIndex playerIndex);

    bool UserCancelledStorageDeviceSelection();
    bool UserCancelledStorageDeviceSelectionForPlayer(PlayerIndex playerIndex);
  }
}

/*
 * Contract for listing and choosing display modes on a graphics adapter. A mode can be found by
 * list position, by exact size and format, or as the best fit for a resolution, and the list
 * position of a mode can be looked up.
 */
#region Using Statements
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
#endregion

namespace XELibrary
{
  public interface IResolutionConfigurationService
  {
    List<DisplayMode> AvailableDisplayModes { get; }

    DisplayMode DesktopDisplayMode { get; }
    DisplayMode GameDisplayMode { get; set; }

    GraphicsAdapter ActiveGraphicsAdapter { get; set; }
    bool FullScreen { get; set; }
    Viewport DefaultViewport { get; }

    DisplayMode FindDisplayModeByPosition(int displayModePosition);
    DisplayMode FindBestDisplayModeForResolution(int x, int y);
    DisplayMode FindDisplayModeWith(int width, int height, int refreshRate, SurfaceFormat surfaceFormat);
    void SetDisplayModeToModeWith(int width, int height, int refreshRate, SurfaceFormat surfaceFormat);
    int FindPositionOfDisplayMode(DisplayMode modeToSearch);
    void SetGameDisplayModeToBestForResolution(int x, int y);

    /// <summary>
    /// ResolutionConfigurationService only stages GameDisplayMode and FullScreen on its
    /// GraphicsDeviceManager; this call applies them.
    /// </summary>
    void ApplyChanges();
  }
}

/*
 * Contract for splitting the screen into per-player viewports. A count, an optional aspect type
 * and an optional split direction control CreateViewports, and GetViewportSeparators returns
 * viewports for the divider areas.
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
  public interface IViewportConfigurationService
  {
    Viewport DefaultViewport { get; set; }
    Viewport GetViewportFor(PlayerIndex playerIndex);

    void CreateViewports(int numberOfViewports);
    void CreateViewports(int numberOfViewports, ViewportType viewportType);
    void CreateViewports(int numberOfViewports, ViewportType viewportType, ViewportSplitType viewportSplitType);

    List<Viewport> GetViewportSeparators();

    void InitialiseViewportConfiguration();
  }

  /// <summary>
  /// Aspect choice passed to CreateViewports; AUTO is one of the options.
  /// </summary>
  public enum ViewportType
  {
    AUTO,
    NORMAL,
    WIDESCREEN
  }

  /// <summary>
  /// Direction of the screen split passed to CreateViewports.
  /// </summary>
  public enum ViewportSplitType
  {
    HORIZONTAL,
    VERTICAL
  }
}

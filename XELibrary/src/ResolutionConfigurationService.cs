/*
 * Wraps a GraphicsDeviceManager and a GraphicsAdapter to list, look up and select display modes.
 * The constructor copies the adapter's supported modes into a list and sorts it once with
 * DisplayModeResolutionComparer, and every lookup and position works against that sorted order.
 * Choosing a mode only writes preferred back-buffer values on the device manager, and nothing
 * changes until ApplyChanges runs.
 */
#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
#endregion

namespace XELibrary
{
  public class ResolutionConfigurationService : IResolutionConfigurationService
  {
    private GraphicsAdapter activeGraphicsAdapter;
    private GraphicsDeviceManager graphics;

    private DisplayMode desktopDisplayMode;

    private List<DisplayMode> availableDisplayModes;

    public ResolutionConfigurationService(GraphicsDeviceManager graphics, GraphicsAdapter graphicsAdapter, DisplayMode desktopDisplayMode)
    {
      this.activeGraphicsAdapter = graphicsAdapter;
      this.graphics = graphics;
      this.desktopDisplayMode = desktopDisplayMode;

      availableDisplayModes = new List<DisplayMode>();

      InitializeDisplayResolutionList();
    }

    private void InitializeDisplayResolutionList()
    {
      DisplayModeCollection displayModes = activeGraphicsAdapter.SupportedDisplayModes;

      foreach (DisplayMode displayMode in displayModes)
      {
        availableDisplayModes.Add(displayMode);
      }

      // Positions used by FindPositionOfDisplayMode and FindDisplayModeByPosition are indices into
      // this sorted list.
      availableDisplayModes.Sort(new DisplayModeResolutionComparer());
    }

    #region IResolutionConfigurationService Members

    public List<DisplayMode> AvailableDisplayModes
    {
      get { return availableDisplayModes; }
    }

    public Viewport DefaultViewport
    {
      get { return graphics.GraphicsDevice.Viewport; }
    }

    #endregion

    #region IResolutionConfigurationService Members


    public DisplayMode DesktopDisplayMode
    {
      get { return desktopDisplayMode; }
    }

    public GraphicsAdapter ActiveGraphicsAdapter
    {
      set { throw new Exception("The method or operation is not implemented."); }
      get { return activeGraphicsAdapter; }
    }

    /// <summary>
    /// The getter reads the adapter's current mode, while the setter stages only width, height and
    /// format.
    /// </summary>
    public DisplayMode GameDisplayMode
    {
      get { return activeGraphicsAdapter.CurrentDisplayMode; }
      set
      {
        graphics.PreferredBackBufferWidth = value.Width;
        graphics.PreferredBackBufferHeight = value.Height;
        graphics.PreferredBackBufferFormat = value.Format;
      }
    }

    public bool FullScreen
    {
      get { return graphics.IsFullScreen; }
      set { graphics.IsFullScreen = value; }
    }

    public void ApplyChanges()
    {
      graphics.ApplyChanges();
    }

    public DisplayMode FindBestDisplayModeForResolution(int x, int y)
    {
      // FindLast on the sorted list returns the largest mode within the target; if none qualifies
      // it returns null.
      return availableDisplayModes.FindLast(new DisplayModeResolutionPredicate(x, y).ResolutionIsLessThanOrEqualToTarget);
    }

    /// <summary>
    /// Returns the first entry in sorted order whose width, height and surface format all match.
    /// </summary>
    public DisplayMode FindDisplayModeWith(int width, int height, int refreshRate, SurfaceFormat surfaceFormat)
    {
      for (int i = 0; i < availableDisplayModes.Count; i++)
      {
        if (availableDisplayModes[i].Width == width)
          if (availableDisplayModes[i].Height == height)
              if (availableDisplayModes[i].Format == surfaceFormat)
                return availableDisplayModes[i];
      }

      // When nothing matches, falls back to the first sorted mode; an empty list throws here.
      return availableDisplayModes[0];
    }

    public void SetDisplayModeToModeWith(int width, int height, int refreshRate, SurfaceFormat surfaceFormat)
    {
      // Stages the found mode or the fallback; ApplyChanges must follow for it to take effect.
      GameDisplayMode = FindDisplayModeWith(width, height, refreshRate, surfaceFormat);
    }

    public void SetGameDisplayModeToBestForResolution(int x, int y)
    {
      GameDisplayMode = FindBestDisplayModeForResolution(x, y);
    }

    public DisplayMode FindDisplayModeByPosition(int displayModePosition)
    {
      if (displayModePosition > availableDisplayModes.Count)
        throw new ArgumentOutOfRangeException();

      return availableDisplayModes[displayModePosition];
    }

    /// <summary>
    /// Linear search on width, height, format and aspect ratio, returning the first matching index.
    /// </summary>
    public int FindPositionOfDisplayMode(DisplayMode displayMode)
    {
      for (int i = 0; i < availableDisplayModes.Count; i++)
      {
        if (availableDisplayModes[i].Width == displayMode.Width)
          if (availableDisplayModes[i].Height == displayMode.Height)
              if (availableDisplayModes[i].Format == displayMode.Format)
                if (availableDisplayModes[i].AspectRatio == displayMode.AspectRatio)
                  return i;
      }

      // No match yields 0, the same value as a match at the first position.
      return 0;
    }

    #endregion
  }
}
